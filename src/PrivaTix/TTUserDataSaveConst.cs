/*
 * Declares an empty class with no members.
 */
using UnityEngine;
using BrameTo;
using BranoLio;


namespace PrivaTix
{
    public class TTUserDataSaveConst
    {
        
    }
}
