/*
 * Declares a MonoBehaviour with no members, so attaching it adds no behaviour.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class AdvertHandler : MonoBehaviour {
}
