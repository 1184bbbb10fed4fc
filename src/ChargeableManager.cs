/*
 * Lazily creates one shared instance through SharedManager, calling init only on first access.
 * init, the Google Play setup and ActiveChargeable have empty bodies, so the fields are never
 * assigned here.
 */
using UnityEngine;

public class ChargeableManager
{
    public static ChargeableManager mInst = null;
    private ChargeableType _chargeableType;

    private GoogleChargeableMgr _googleChargeableMgr;

    public ChargeableManager()
    {

    }

    public static ChargeableManager SharedManager()
    {
        if (mInst == null)
        {
            mInst = new ChargeableManager();
            mInst.init();
        }
        return mInst;
    }

    private void init()
    {
    }


    private void initGooglePlayChargeable()
    {
    }



    public void ActiveChargeable()
    {

    }






}
