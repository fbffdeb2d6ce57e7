/*
 * Shows the details of one drug object. The constructor binds the drug as data context, builds a
 * five-row, one-column grid inside maingrid, and calls fetch. fetch requests JSON for the drug's
 * code through GET, fills the max and par controls from the first tajviz entry, and lays out one
 * Chip per recognised takhasos code, at most five chips per horizontal StackPanel row. Rows and
 * chips live in the stackpanelzone and drivesLabel arrays, which the constructor allocates and
 * each fetch call reuses. When the reply is missing or is not JSON, a single unknown chip is shown
 * instead.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MaterialDesignThemes.Wpf;

namespace DalleRa.viewmodel
{
    /// <summary>
    /// Interaction logic for detiaildialog.xaml
    /// </summary>
    public partial class detiaildialog : UserControl
    {

        /// <summary>
        /// Checks the local connection state through the Windows InternetGetConnectedState function
        /// before any request is made.
        /// </summary>
        public class InternetAvailability
        {
            [DllImport("wininet.dll")]
            private static extern bool InternetGetConnectedState(out int description, int reservedValue);

            /// <summary>
            /// Returns the function's result; the out flags land in desc and are ignored, so only
            /// the true or false answer matters.
            /// </summary>
            public static bool IsInternetAvailable()
            {
                int desc;
                return InternetGetConnectedState(out desc, 0);
            }
        }

        /// <summary>
        /// Code of the shown drug, sent as the q value of the query in fetch; it stays empty when
        /// the constructor gets null.
        /// </summary>
        string drugCode = "";
        /// <summary>
        /// Holds the same drug object that is set as DataContext.
        /// </summary>
        object _drugContent;

        /// <summary>
        /// Chip slots and row panels that fetch reuses: i indexes chips within a row, from 0 to 4,
        /// and j indexes rows, with room for ten panels.
        /// </summary>
        Chip[] drivesLabel; StackPanel[] stackpanelzone;
        /// <summary>
        /// Created once with the control and placed in maingrid by the constructor; fetch clears
        /// and refills its children.
        /// </summary>
        Grid drivesGrid = new Grid();



        /// <summary>
        /// Performs a blocking HTTP GET and returns the body decoded as UTF-8. It returns null when
        /// no connection is reported or the request throws a WebException, so callers must treat
        /// null as no data; other exception types are not caught here.
        /// </summary>
        string GET(string url)
        {

            if (InternetAvailability.IsInternetAvailable())
            {
                WebRequest request = WebRequest.Create(url);
                try
                {
                    // The using block disposes the response stream once the body has been read.
                    using (Stream stream = request.GetResponse().GetResponseStream())
                    {
                        return new StreamReader(stream, Encoding.UTF8).ReadToEnd();
                    }
                }
                catch (WebException e)
                {
                    WebResponse errorResponse = e.Response;
                    // For HTTP error statuses the response body is read to the end and then
                    // dropped, so the caller only sees null.
                    if (errorResponse != null)
                        using (Stream eStream = errorResponse.GetResponseStream())
                        {
                            new StreamReader(eStream, Encoding.GetEncoding("utf-8")).ReadToEnd();
                        }
                    return null;
                }
            }
            else { return null; }

        }

        /// <summary>
        /// Expects a drug instance or null, and any other type makes the cast throw
        /// InvalidCastException. With null nothing is bound, the arrays stay unallocated and fetch
        /// is not called.
        /// </summary>
        public detiaildialog(object s)
        {
            InitializeComponent();
            if (s != null)
            {
                drug tem = (drug)s;
                drugCode = tem.codeb;
                this.DataContext = tem;
                _drugContent = this.DataContext;
                // Twenty-five chip slots and ten row panels; fetch only writes chip indexes 0 to 4
                // because i resets at each new row.
                drivesLabel = new Chip[25];
                stackpanelzone = new StackPanel[10];
                // The grid gets five rows in a single column, one per StackPanel row made in
                // fetch.
                RowDefinition[] rowDefinition = new RowDefinition[5];
                ColumnDefinition[] columnDefinition = new ColumnDefinition[1];
                for (int i = 0; i < 5; i++)//سطر های گرید
                {
                    rowDefinition[i] = new RowDefinition();
                    drivesGrid.RowDefinitions.Add(rowDefinition[i]);
                }
                for (int i = 0; i < 1; i++)
                {
                    columnDefinition[i] = new ColumnDefinition();
                    drivesGrid.ColumnDefinitions.Add(columnDefinition[i]);
                }
                // The grid must be in the tree and the arrays allocated before fetch runs, because
                // fetch writes into both.
                maingrid.Children.Add(drivesGrid);
                // fetch runs synchronously, so the constructor returns only after the request
                // completes or fails.
                fetch();
            }

        }

        /// <summary>
        /// Rebuilds the chip rows from the service reply for drugCode. It needs the arrays and grid
        /// set up by the constructor, so it must not run when the constructor got null.
        /// </summary>
        public void fetch()
        {
            



            // drugCode is appended as the q parameter; reply is null when GET found no connection
            // or hit a WebException.
            string reply = GET("https://drugs.example/Bbot/gettakhasos.php?q=" + drugCode);
            
            // i counts chips in the current row and j is the current row; both start at the first
            // row.
            int i = 0; int j = 0;

            // Clearing first lets fetch be called again without stacking old rows. Row 0 is
            // created before the reply is checked so every branch below has a panel to add chips
            // to.
            drivesGrid.Children.Clear();
            stackpanelzone[j] = new StackPanel();
            stackpanelzone[j].Orientation = Orientation.Horizontal;
            Grid.SetRow(stackpanelzone[j], j);
            Grid.SetColumn(stackpanelzone[j], 0);
            drivesGrid.Children.Add(stackpanelzone[j]);
            // A null, empty or single-space reply, or one that is not JSON such as an error page,
            // is treated as no data and shows the unknown chip.
            JObject graph = null;
            if (reply != null && reply!=" "&& reply!="") { 
            // Removes a comma that directly precedes "]}", for example turning [1,2,]} into
            // [1,2]}, before parsing.
            reply = reply.Replace(",]}", "]}");
            // Only JsonReaderException is caught; graph then stays null and the else branch at the
            // end runs.
            try { graph = JObject.Parse(reply); } catch (JsonReaderException) { }
            }
            if (graph != null) {

            // Both keys are looked up by name. tajviz must hold at least one element because
            // First() is called on it, and only that first element is read.
            JToken takhasos = graph["takhasos"]; JToken tajviz = graph["tajviz"];
            max.Content = "سقف تجویز: " + (string)tajviz.First()["Drug_MAX_Tajviz"];
            // A value of "1" adds a leading chip and advances i, so the first row then has room
            // for four specialty chips; for example, with this chip and six recognised codes, row
            // 0 holds it plus four codes and row 1 the other two.
            if ((string)tajviz.First()["Drug_IS_Bimarestan"] == "1")
            {
                drivesLabel[i] = new Chip();
                drivesLabel[i].Content = "بیمارستانی";
                drivesLabel[i].Background = Brushes.LightBlue;
                drivesLabel[i].Margin = new Thickness(2);
                drivesLabel[i].FontSize = 11;
                stackpanelzone[j].Orientation = Orientation.Horizontal;
                stackpanelzone[j].Children.Add(drivesLabel[i]);
                i++;
            }

            // Any value other than "0", including a missing one that casts to null, selects the
            // second text.
            if ((string)tajviz.First()["Drug_IS_Parvandeh"] == "0")
            {
                par.Content = "دارو نیازمند تایید نیست ";
            }
            else { par.Content = "دارو نیازمند تایید است "; }
            // This assignment replaces the text set earlier in this branch and adds a unit suffix.
            max.Content = " سقف تجویز: " + (string)tajviz.First()["Drug_MAX_Tajviz"] + " عدد."; 

            // An empty takhasos list shows the unknown chip, and the foreach below then adds
            // nothing.
            if (takhasos.Count() < 1)
            {
                drivesLabel[i] = new Chip();
                drivesLabel[i].Content = "نا مشخص";
                drivesLabel[i].Margin = new Thickness(2);
                drivesLabel[i].FontSize = 11;
                drivesLabel[i].FontStyle = FontStyles.Oblique;
                drivesLabel[i].Background = Brushes.Red;
                stackpanelzone[j].Children.Add(drivesLabel[i]);
                i++;
            }
                // Each code is compared as a string; codes not listed in the switch add no chip
                // and leave i unchanged.
                foreach (var item in takhasos)
                {
                    string value = (string)item["code_takhasos"];
                    // The wrap is checked before the code is matched, so once five chips fill a
                    // row the next item opens a new row even if it adds no chip. For example,
                    // without the leading chip the sixth recognised code arrives with i = 5 and is
                    // placed with j = 1 and i = 0.
                    if (i > 4) { j = j + 1; i = 0; stackpanelzone[j] = new StackPanel();
                    stackpanelzone[j].Orientation = Orientation.Horizontal;
                    Grid.SetRow(stackpanelzone[j], j);
                    Grid.SetColumn(stackpanelzone[j], 0);
                    drivesGrid.Children.Add(stackpanelzone[j]);
                    }
                    switch (value)
                    {
                        // Each case follows the same pattern: create a chip in slot i, set its
                        // text and styling, add it to the current row panel and advance i.
                        case "100":
                            drivesLabel[i] = new Chip();
                            drivesLabel[i].FontSize = 11;
                            drivesLabel[i].Content = @"پزشک عمومی";
                            drivesLabel[i].Background = Brushes.LightGreen;
                            drivesLabel[i].Margin = new Thickness(2);
                            drivesLabel[i].BorderThickness = new Thickness(1);
                            stackpanelzone[j].Orientation = Orientation.Horizontal;
                            stackpanelzone[j].Children.Add(drivesLabel[i]);
                            i++;
                            break;
                        case "102":
                            drivesLabel[i] = new Chip();
                            drivesLabel[i].Background = Brushes.LightSkyBlue;
                            drivesLabel[i].Content = @"متخصص داخلی";
                            drivesLabel[i].Margin = new Thickness(2);
                            drivesLabel[i].FontSize = 11;
                            stackpanelzone[j].Orientation = Orientation.Horizontal;
                            stackpanelzone[j].Children.Add(drivesLabel[i]);
                            i++;
                            break;
                        case "110":
                            drivesLabel[i] = new Chip();
                            drivesLabel[i].Content = @"متخصص قلب و عروق";
                            drivesLabel[i].Margin = new Thickness(2);
                            drivesLabel[i].FontSize = 11;
                            stackpanelzone[j].Orientation = Orientation.Horizontal;
                            drivesLabel[i].FontStyle = FontStyles.Oblique;
                            stackpanelzone[j].Children.Add(drivesLabel[i]);
                            i++;
                            break;
                        case "111":
                            drivesLabel[i] = new Chip();
                            drivesLabel[i].Content = @"متخصص نورولوژی";
                            drivesLabel[i].Margin = new Thickness(2);
                            drivesLabel[i].FontSize = 11;
                            drivesLabel[i].FontStyle = FontStyles.Oblique;
                            stackpanelzone[j].Orientation = Orientation.Horizontal;
                            stackpanelzone[j].Children.Add(drivesLabel[i]);
                            i++;
                            break;
                        case "112":
                            drivesLabel[i] = new Chip();
                            drivesLabel[i].Content = @"متخصص پوست";
                            drivesLabel[i].Margin = new Thickness(2);
                            drivesLabel[i].FontSize = 11;
                            drivesLabel[i].FontStyle = FontStyles.Oblique;
                            stackpanelzone[j].Orientation = Orientation.Horizontal;
                            stackpanelzone[j].Children.Add(drivesLabel[i]);
                            i++;
                            break;
                        case "113":
                            drivesLabel[i] = new Chip();
                            drivesLabel[i].Content = @"متخصص عفونی";
                            drivesLabel[i].Margin = new Thickness(2);
                            drivesLabel[i].FontSize = 11;
                            drivesLabel[i].FontStyle = FontStyles.Oblique;
                            stackpanelzone[j].Orientation = Orientation.Horizontal;
                            stackpanelzone[j].Children.Add(drivesLabel[i]);
                            i++;
                            break;
                        // This case and the one for "217" only write to the console and add no
                        // chip, so i does not advance.
                        case "10حح":
                            Console.WriteLine("Case 2");
                            break;
                        case "114":
                            drivesLabel[i] = new Chip();
                            drivesLabel[i].Content = @"متخصص اطفال";
                            drivesLabel[i].Margin = new Thickness(2);
                            drivesLabel[i].FontSize = 11;
                            drivesLabel[i].FontStyle = FontStyles.Oblique;
                            stackpanelzone[j].Orientation = Orientation.Horizontal;
                            stackpanelzone[j].Children.Add(drivesLabel[i]);
                            i++;
                            break;

                        // From here on the cases leave the panel's orientation as set when the
                        // panel was created, which is horizontal.
                        case "124":
                            drivesLabel[i] = new Chip();
                            drivesLabel[i].Content = @"متخصص رادیولوژی";
                            drivesLabel[i].Margin = new Thickness(2);
                            drivesLabel[i].FontSize = 11;
                            drivesLabel[i].FontStyle = FontStyles.Oblique;
                            stackpanelzone[j].Children.Add(drivesLabel[i]);
                            i++;
                            break;
                        case "125":
                            drivesLabel[i] = new Chip();
                            drivesLabel[i].Content = @"متخصص رادیوتراپی";
                            drivesLabel[i].Margin = new Thickness(2);
                            drivesLabel[i].FontSize = 11;
                            drivesLabel[i].FontStyle = FontStyles.Oblique;
                            stackpanelzone[j].Children.Add(drivesLabel[i]);
                            i++;
                            break;
                        case "128":
                            drivesLabel[i] = new Chip();
                            drivesLabel[i].Content = @"متخصص روان پزشکی";
                            drivesLabel[i].Margin = new Thickness(2);
                            drivesLabel[i].FontSize = 11;
                            drivesLabel[i].FontStyle = FontStyles.Oblique;
                            stackpanelzone[j].Children.Add(drivesLabel[i]);
                            i++;
                            break;
                        case "135":
                            drivesLabel[i] = new Chip();
                            drivesLabel[i].Content = @"متخصص جراحی";
                            drivesLabel[i].Margin = new Thickness(2);
                            drivesLabel[i].FontSize = 11;
                            drivesLabel[i].FontStyle = FontStyles.Oblique;
                            stackpanelzone[j].Children.Add(drivesLabel[i]);
                            i++;
                            break;
                        case "140":
                            drivesLabel[i] = new Chip();
                            drivesLabel[i].Content = @"متخصص ارتوپدی";
                            drivesLabel[i].Margin = new Thickness(2);
                            drivesLabel[i].FontSize = 11;
                            drivesLabel[i].FontStyle = FontStyles.Oblique;
                            stackpanelzone[j].Children.Add(drivesLabel[i]);
                            i++;
                            break;
                        case "143":
                            drivesLabel[i] = new Chip();
                            drivesLabel[i].Content = @"متخصص ارولوژی";
                            drivesLabel[i].Margin = new Thickness(2);
                            drivesLabel[i].FontSize = 11;
                            drivesLabel[i].FontStyle = FontStyles.Oblique;
                            stackpanelzone[j].Children.Add(drivesLabel[i]);
                            i++;
                            break;
                        case "144":
                            drivesLabel[i] = new Chip();
                            drivesLabel[i].Content = @"متخصص اعصاب و روان";
                            drivesLabel[i].Margin = new Thickness(2);
                            drivesLabel[i].FontSize = 11;
                            drivesLabel[i].FontStyle = FontStyles.Oblique;
                            stackpanelzone[j].Children.Add(drivesLabel[i]);
                            i++;
                            break;
                        case "145":
                            drivesLabel[i] = new Chip();
                            drivesLabel[i].Content = @"متخصص چشم";
                            drivesLabel[i].Margin = new Thickness(2);
                            drivesLabel[i].FontSize = 11;
                            drivesLabel[i].FontStyle = FontStyles.Oblique;
                            stackpanelzone[j].Children.Add(drivesLabel[i]);
                            i++;
                            break;
                        case "151":
                            drivesLabel[i] = new Chip();
                            drivesLabel[i].Content = @"متخصص زنان";
                            drivesLabel[i].Margin = new Thickness(2);
                            drivesLabel[i].FontSize = 11;
                            drivesLabel[i].FontStyle = FontStyles.Oblique;
                            stackpanelzone[j].Children.Add(drivesLabel[i]);
                            i++;
                            break;
                        case "152":
                            drivesLabel[i] = new Chip();
                            drivesLabel[i].Content = @"متخصص بی هوشی";
                            drivesLabel[i].Margin = new Thickness(2);
                            drivesLabel[i].FontSize = 11;
                            drivesLabel[i].FontStyle = FontStyles.Oblique;
                            stackpanelzone[j].Children.Add(drivesLabel[i]);
                            i++;
                            break;
                        case "172":
                            drivesLabel[i] = new Chip();
                            drivesLabel[i].Content = @"دندانپزشک";
                            drivesLabel[i].Margin = new Thickness(2);
                            drivesLabel[i].FontSize = 11;
                            drivesLabel[i].FontStyle = FontStyles.Oblique;
                            drivesLabel[i].Background = Brushes.LightCoral;
                            stackpanelzone[j].Children.Add(drivesLabel[i]);
                            i++;
                            break;
                        case "174":
                            drivesLabel[i] = new Chip();
                            drivesLabel[i].Content = @"ماما";
                            drivesLabel[i].Margin = new Thickness(2);
                            drivesLabel[i].FontSize = 11;
                            drivesLabel[i].FontStyle = FontStyles.Oblique;
                            drivesLabel[i].Background = Brushes.LightPink;
                            stackpanelzone[j].Children.Add(drivesLabel[i]);
                            i++;
                            break;
                        case "175":
                            drivesLabel[i] = new Chip();
                            drivesLabel[i].Content = @"متخصص گوش،حلق،بینی";
                            drivesLabel[i].Margin = new Thickness(2);
                            drivesLabel[i].FontSize = 11;
                            drivesLabel[i].FontStyle = FontStyles.Oblique;
                            stackpanelzone[j].Children.Add(drivesLabel[i]);
                            i++;
                            break;
                        case "177":
                            drivesLabel[i] = new Chip();
                            drivesLabel[i].Content = @"پزشک خانواده";
                            drivesLabel[i].Margin = new Thickness(2);
                            drivesLabel[i].FontSize = 11;
                            drivesLabel[i].FontStyle = FontStyles.Oblique;
                            stackpanelzone[j].Children.Add(drivesLabel[i]);
                            i++;
                            break;
                        case "217":
                            Console.WriteLine("Case 2");
                            break;
                    }
                }
            }
            else {
                // Reached when the reply is null, blank or not parseable JSON. max and par keep
                // whatever content they had, and only the unknown chip is shown in row 0.
                drivesLabel[i] = new Chip();
                drivesLabel[i].Content = "نا مشخص";
                drivesLabel[i].Margin = new Thickness(2);
                drivesLabel[i].FontSize = 11;
                drivesLabel[i].FontStyle = FontStyles.Oblique;
                drivesLabel[i].Background = Brushes.Red;
                stackpanelzone[j].Children.Add(drivesLabel[i]);
                i++;
            }
        }
    }
}
