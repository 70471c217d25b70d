/*
 * Holds one lazily created store state that all callers share: end times for the limited and
 * package stores, flags for whether each store's server data has arrived, purchase IDs, and three
 * dictionaries of goods keyed by store ID, package number or PID. Callers fill the dictionaries
 * through the Set methods, which insert or overwrite. They read them through the Get methods or
 * the exposed dictionaries. Init resets the times, flags and IDs and clears the two shop
 * dictionaries, but leaves the crown ticket dictionary, its cash and its pack type untouched.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class cStoreManager
{
    #region singleton --------------------------------------
    private cStoreManager()
    {
        Init();
    }

    private static cStoreManager instance;//singleton
    public static cStoreManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new cStoreManager();
            }
            return instance;
        }
    }
    #endregion ----------------------------------------------

    public DateTime LimitStoreEndTime { get; set; }
    public DateTime PackStoreEndTime { get; set; }
    public bool OpenLimitStore
    {
        get
        {
            // This reads server time, not the device clock. Init sets the end time to the default
            // DateTime, the earliest possible value, so the store reads closed until a later end
            // time is assigned.
            return ZenriMex.ServerTime.Now < LimitStoreEndTime ? true : false;
        }
    }

    public bool RcvLimitStoreDataFromSvr { get; set; }
    public bool RcvPackStoreDataFromSvr { get; set; }
    private Dictionary<int, ZenriMex.LimitedShopGood> dicLimitShopGood = new Dictionary<int, ZenriMex.LimitedShopGood>();
    private Dictionary<int, ZenriMex.PackageShopGood> dicPackShopGood = new Dictionary<int, ZenriMex.PackageShopGood>();
    public Dictionary<int, ZenriMex.LimitedShopGood> DicLimitShopGood { get { return dicLimitShopGood; } }
    public Dictionary<int, ZenriMex.PackageShopGood> DicPackShopGood { get { return dicPackShopGood; } }
    public static readonly int limitcnt = 0;
    public int LimitStorePerchaseID { get; set; }
    public int PackagePerchaseID { get; set; }

    /// <summary>
    /// This is built once when the type is first used, so cPersistData.Instance must be usable by
    /// then.
    /// </summary>
    public static readonly string prePath = cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/UI/AtlasIcon/";

    private Dictionary<string, ZenriMex.DailyPayInfo> dicCrownTicket = new Dictionary<string, ZenriMex.DailyPayInfo>();
    public Dictionary<string, ZenriMex.DailyPayInfo> DicCrownTicket { get { return dicCrownTicket; } }
    public int CrownTicketCash { get; set; }
    public byte CrownTicketPackType { get; set; }

    public void Init()
    {
        LimitStoreEndTime = new DateTime();
        PackStoreEndTime = new DateTime();
        RcvLimitStoreDataFromSvr = false;
        RcvPackStoreDataFromSvr = false;

        // These stay at -1 until a caller assigns an ID.
        LimitStorePerchaseID = -1;
        PackagePerchaseID = -1;

        dicLimitShopGood.Clear();
        dicPackShopGood.Clear();
    }

    public void SetDicLimitShopGood(ZenriMex.LimitedShopGood item)
    {
        // Items whose StoreID is 0 are dropped without notice; any other StoreID adds a new entry
        // or replaces the existing one.
        if (item.StoreID != 0 && !dicLimitShopGood.ContainsKey(item.StoreID))
        {
            dicLimitShopGood.Add(item.StoreID, item);
        }
        else if( item.StoreID != 0 && dicLimitShopGood.ContainsKey(item.StoreID) )
        {
            dicLimitShopGood[item.StoreID] = item;
        }
    }

    public void SetDicPackShopGood(ZenriMex.PackageShopGood item)
    {
        if (item.PackNo != 0 && !dicPackShopGood.ContainsKey(item.PackNo))
        {
            dicPackShopGood.Add(item.PackNo, item);
        }
        else if (item.PackNo != 0 && dicPackShopGood.ContainsKey(item.PackNo))
        {
            dicPackShopGood[item.PackNo] = item;
        }
    }

    public void SetDicCrownTicket(ZenriMex.DailyPayInfo item)
    {
        // Unlike the shop setters, this applies no key filter, so a repeated PID simply overwrites
        // the earlier item.
        if (!dicCrownTicket.ContainsKey(item.PID))
        {
            dicCrownTicket.Add(item.PID, item);
        }
        else
        {
            dicCrownTicket[item.PID] = item;
        }
    }

    public void DelDicCrownTicket( ZenriMex.DailyPayInfo item )
    {
        // Removing a PID that is not stored does nothing.
        if ( dicCrownTicket.ContainsKey( item.PID ) )
        {
            dicCrownTicket.Remove( item.PID );
        }
    }

    public ZenriMex.LimitedShopGood GetDicLimitShopGood(int key)
    {
        // The indexer throws KeyNotFoundException for an absent key, such as 0, which the setter
        // never stores.
        return dicLimitShopGood[key];
    }

    public ZenriMex.PackageShopGood GetDicPackShopGood(int key)
    {
        return dicPackShopGood[key];
    }

    public bool IsPastNow(DateTime time)
    {
        // This uses the device's local clock, unlike OpenLimitStore. A time equal to now gives a
        // compare of 0 and returns false, so only strictly earlier times count as past.
        DateTime Now = DateTime.Now;
        int compare = DateTime.Compare(Now, time);
        if (compare > 0)
        {
            return true;
        }
        return false;
    }
}
