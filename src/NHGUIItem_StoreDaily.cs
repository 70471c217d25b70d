/*
 * Store package row that relies entirely on the base SetData.
 */
using ZenriMex;
using UnityEngine;

public class NHGUIItem_StoreDaily : NHGUIItem_StorePackage
{
    public override void SetData(PackageShopGood good)
    {
        base.SetData(good);
    }
}
