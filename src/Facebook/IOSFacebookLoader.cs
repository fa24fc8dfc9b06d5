/*
 * Supplies the iOS Facebook implementation to the compiled loader by returning the IOSFacebook
 * component that FBComponentFactory provides.
 */
using Facebook;

namespace Facebook
{
    public class IOSFacebookLoader : FB.CompiledFacebookLoader
    {
        public IOSFacebookLoader() : base()
        {
        }

        protected override IFacebook fb
        {
            get
            {
                return FBComponentFactory.GetComponent<IOSFacebook>();
            }
        }
    }
}
