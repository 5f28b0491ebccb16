/*
 * Holds one tile's package and emoji indexes and its spawned Transform.
 */
using UnityEngine;


public class TileInfo 
{

    public int emojiPackageIndex;
    public int emojiIndex;


    public Transform tileTrans;

}
