/*
 * A TableView subclass whose empty constructor adds no behaviour.
 */
using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages
{
    public class CustomTableView : TableView
    {
        public CustomTableView()
        {

        }
    }
}
