using Xamarin.Forms;

namespace GALNORA
{
    public class CustomLabel : Label
    {
        public CustomLabel()
        {
        }
    }
}
