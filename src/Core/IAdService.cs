/*
 * Advertising contract: Init takes a game id, and both ShowAd and ShowRewAd take a placement id,
 * with ShowRewAd returning a bool.
 */
namespace Survival.Core
{
    public interface IAdService
    {
        void Init(string game_id);

        void ShowAd(string placement_Id);

        bool ShowRewAd(string placement_Id);
    }
}
