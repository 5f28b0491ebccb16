using UnityEngine;
using BrameTo;
using BranoLio;

using ES3Internal;

namespace PrivaTix
{
    public class TTUserDataSaveConst
    {
        
    }
}
