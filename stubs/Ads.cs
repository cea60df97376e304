// Stand-in for the ad service, which is not rebuilt: no ad is shown. Banners are only kept as
// showing or not, and a rewarded video counts as watched to its end.
using System.Collections.Generic;
using SolsaVia;
using UnityEngine;

public static class EXADSManager
{
	public const string BannerAdsID = "banner";

	public const string RectAdsID = "rect";

	public static readonly HashSet<string> Showing = new HashSet<string>();

	public static void ShowBanner(string id, Vector3 position, Camera camera)
	{
		EXADSManager.Showing.Add(id);
	}

	public static void HideBanner(string id)
	{
		EXADSManager.Showing.Remove(id);
	}
}

public class AdsUtils
{
	public static readonly AdsUtils SP = new AdsUtils();

	public void ShowRewardedVideo(SXEventHandler handler)
	{
		handler("ShowRewardedVideo", true);
	}
}
