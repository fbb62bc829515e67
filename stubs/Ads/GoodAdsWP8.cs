// Stand-in for the ad service's GoodAdsWP8 namespace, written for this project: GameAdv's using needs it declared.
namespace GoodAdsWP8
{
}
