/*
 * Puts a new CuListCell in each list cell as its view.
 */
using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages
{
    public class CuListViewCell : ViewCell
    {
        public CuListViewCell()
        {

            View = new CuListCell();
        }
    }
}
