// Stand-in for the Google Mobile Ads Unity plugin's AdRequest and its Builder (namespace
// GoogleMobileAds.Api). A request carries no targeting here.
namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        private AdRequest()
        {
        }

        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }
}
