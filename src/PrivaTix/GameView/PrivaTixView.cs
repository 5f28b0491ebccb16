/*
 * Declares an empty MonoBehaviour with no fields or behaviour of its own.
 */
using BrameTo;
using UnityEngine;
using UnityEngine.UI;

namespace PrivaTix.GameView
{
    public class PrivaTixView : MonoBehaviour
    {
    }
}
