/*
 * get() lazily creates one shared Settings object, and the selected power type picks which stored
 * LocalStorage meter value is read or written.
 */
using UnityEngine;

namespace _TORLAVIK {
public class Settings  {


  public static Settings sharedObject = null;

  public Constant.PowerTypes meterPoerType = Constant.PowerTypes.water;
  public float MeterProForSelectedPower
  {
    // The enum value minus one indexes ARR_CURRENT_METER_BAR, so each power type reads and writes
    // its own stored key.
    get { return LocalStorage.Instance.GetFloat(Constant.ARR_CURRENT_METER_BAR[(int)meterPoerType-1]); }
    set { LocalStorage.Instance.SetFloat(Constant.ARR_CURRENT_METER_BAR[(int)meterPoerType-1], value); }
  }
  public bool isHideSkipButtonOnLostAni = false;
  public int iNumberOfMoves = 0;

  public string fPointDamage = "";

  public static Settings get()
  {
    if (sharedObject == null)
      {
              sharedObject = new Settings();
              sharedObject.initSettings();
      }
    return sharedObject;
  }
  private void initSettings()
  {
    retrieveSettings();
  }




  private void retrieveSettings()
  {
    meterPoerType = Constant.PowerTypes.water;
  }
}
}
