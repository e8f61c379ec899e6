/*
 * Supplies fixed ad identifier strings for Android through ICalvaRexPlatformInfo: an app id, unit
 * ids for interstitial, rewarded and banner ads, and a separate test id for each of those three ad
 * kinds.
 */
using UnityEngine;

namespace Assets.Scripts.Mdl.CaltaRex
{
 public class CalvaRexAndroidInfo:  ICalvaRexPlatformInfo
 {
  public string AppId
  {
   get { return "YOUR_ADMOB_APP_ID"; }
  }
  public string AdIdInterstitial
  {
   get { return "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID"; }
  }
  public string AdIdReward
  {
   get { return "YOUR_ADMOB_REWARDED_AD_UNIT_ID"; }
  }

  public string TestAdIdInterstitial
  {
   get { return "ca-app-pub-3940256099942544/1033173712"; }
  }
  public string TestAdIdReward
  {
   get { return "ca-app-pub-3940256099942544/5224354917"; }
  }

  public string AdIdBanner
  {
   get { return "YOUR_ADMOB_BANNER_AD_UNIT_ID"; }
  }

  public string TestAdBanner
  {
   get { return "ca-app-pub-3940256099942544/6300978111"; }
  }
 }
}
