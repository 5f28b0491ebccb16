using BrameTo;
using PrivaTix.HelpView;
using UnityEngine;
using UnityEngine.UI;

namespace PrivaTix.GameView
{
    public class PrivaTixView : MonoBehaviour
    {
    }
}
