/*
 * Store package row that relies entirely on the base SetData.
 */
using ZenriMex;
using Random = UnityEngine.Random;

public class NHGUIItem_StoreFirstPurchase : NHGUIItem_StorePackage
{
    public override void SetData(PackageShopGood good)
    {
        base.SetData(good);
    }
}
