using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Evbetra.UfficioWeb.MobileApp.Forms.Resources;
using Evbetra.UfficioWeb.MobileApp.Forms.Model.TaskTipoAtt;



namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.TaskTipoAtt
{
    //XAML file for Task Inserimento Att. GGDip
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TaskGGDipPage : ContentPage
    {
        //Costruttore classe parziale
        public TaskGGDipPage(DateTime currentDate, Guid? idTask = null)
        {
            //Il metodo InitializeComponent è definito nel file designer, perchè la pagina è definita in maniera dichiarativa
            InitializeComponent();

            //Il contesto di binding è associato al ViewModel
            this.BindingContext = new TaskGGDipViewModel(currentDate,idTask);
        }


        //Quando l'utente seleziona un elemento della ListView 
        protected void TipoAttListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            //Esegui il comando associato alla lvTipoAttView di TaskGGDipViewModel
            //Il cmd viene effettuato anche se l'utente deseleziona la riga (e = null)
            //E' necessario per resettare le variabili qualora l'utente ri-selezioni la stessa riga
            ((TaskGGDipViewModel)this.BindingContext).OnTipoAttSelectedAsyncCmd.Execute(null);
        }

        //Quando l'utente seleziona un elemento della ListView List<TipoAttTemplateModel>
        protected void TipoAttInfoListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            //Converte sender (oggetto passato all'evento) in oggetto ListView
            var v = (ListView)sender;   

            //Se l'utente ha deselezionato la riga, v.SelectedItem = null, 
            //quindi esci, perchè non bisogna eseguire nessun cmd. Ciò avviene spesso grazie al ListView.SelectedItem = null; effettuato dal ViewModel
            if (v.SelectedItem == null) return;


            
            //Converti v.SelectedItem object in oggetto tipo TipoAttTemplateModel
            TipoAttTemplateModel tModel = (TipoAttTemplateModel)v.SelectedItem;

            // Disabled rows can still be tapped, so they are routed to a notice instead of an
            // editor. Every branch ends with SelectedItem reset to null, which lets the same row
            // be tapped again; that reset raises ItemSelected once more, and the null check above
            // makes that second call a no-op.
            if (tModel.IsEnabled)
            {
                // IsValueType decides how the row is edited: typed value versus a pick from a
                // source list. It must match the template, which shows Value for value rows and
                // TipoAttInfoSource.FullDescriz for the others.
                if (tModel.IsValueType)
                {
                    //Esegui il comando associato all'InsertValueCmdAsync, passando il parametro tModel
                    ((TaskGGDipViewModel)this.BindingContext).InsertValueCmdAsync.Execute(tModel);
                }
                else
                {
                    //Esegui il comando associato alla SelectTipoAttInfoSourceCmdAsync, passando il parametro tModel
                    ((TaskGGDipViewModel)this.BindingContext).SelectTipoAttInfoSourceCmdAsync.Execute(tModel);
                }    
            }
            else
            {
                //Esegui il comando associato alla visualizzazione di una pop-up che notifica all'utente
                //che la voce tModel non è editabile.
                ((TaskGGDipViewModel)this.BindingContext).NotEditableValueCmdAsync.Execute(null);
            }

            

            //Reimposta il valore di SelectedItem per consentire ulteriori selezioni da parte dell'utente
            v.SelectedItem = null;
        }
    }
}
