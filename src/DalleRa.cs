/*
 * Runs a tray-resident WPF window that downloads a drug price list from a web service, shows it in
 * a list view, lets the user search it, and raises desktop toasts for newly seen drugs. Two
 * BackgroundWorkers share the drugas list: worker fetches the full list and also collects each
 * drug in drugnotifilist, which its completion handler saves to the LiteDB file notifi.db, while
 * workerq fetches search results only. Both fetch through GET, which returns null and shows a
 * disconnected image when no reply is read, and both build list rows on the UI thread through the
 * dispatcher. An hourly timer reloads the list, and a local timer reads unshown records back from
 * notifi.db and shows one toast per tick with a growing delay. A two-second timer ends other
 * processes with the same name, and closing the window only hides it, so the application ends only
 * through Shutdown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Diagnostics;
using System.Net;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LiteDB;
using ToastNotifications;
using ToastNotifications.Core;
using ToastNotifications.Lifetime;
using ToastNotifications.Position;
using Microsoft.Win32;
using MaterialDesignThemes.Wpf;
namespace DalleRa
{
    public partial class Main : Window
    {
        /// <summary>
        /// Set on the first OnContentRendered, so the first full download starts only once; later
        /// renders only switch the images.
        /// </summary>
        private bool _shown;

        /// <summary>
        /// Drives the toast loop in dispatcherTimer_Ticklocal, which changes this timer's interval
        /// from inside its own handler.
        /// </summary>
        private DispatcherTimer dispatcherTimerlocal = new DispatcherTimer();

        /// <summary>
        /// Drives the periodic full reload in dispatcherTimer_Ticknet.
        /// </summary>
        private DispatcherTimer dispatcherTimernet = new DispatcherTimer();

        /// <summary>
        /// Each toast is removed after 7 seconds, and at most 15 are kept at once. They stack from
        /// the bottom-right corner of the primary screen with a 10-pixel offset on both axes.
        /// </summary>
        private Notifier notifier =
         new Notifier(cfg =>
         {
             cfg.LifetimeSupervisor = new TimeAndCountBasedLifetimeSupervisor(TimeSpan.FromSeconds(7), MaximumNotificationCount.FromCount(15));
             cfg.PositionProvider = new PrimaryScreenPositionProvider((Corner.BottomRight), 10, 10);
         });
        /// <summary>
        /// Wraps wininet's InternetGetConnectedState. It reports whether the machine has a network
        /// connection at all, not whether the price server answers.
        /// </summary>
        public class InternetAvailability
        {
            [DllImport("wininet.dll", CharSet = CharSet.Auto)]
            static extern bool InternetGetConnectedState(out int Description, int ReservedValue);
            public static bool IsInternetAvailable()
            {
                int Description;
                // The connection flags written to Description are ignored, and the reserved
                // argument has to be 0.
                return InternetGetConnectedState(out Description, 0);
            }
        }
        /// <summary>
        /// Downloads the full price list, and its results also feed the notification database.
        /// </summary>
        private readonly BackgroundWorker worker = new BackgroundWorker();  
        /// <summary>
        /// Runs a search and takes the normalized search text as its argument.
        /// </summary>
        private readonly BackgroundWorker workerq = new BackgroundWorker();
        /// <summary>
        /// Shown modally at startup when the registry check in the constructor does not find a
        /// verify value.
        /// </summary>
        private MainWindow mnw = new MainWindow();
        /// <summary>
        /// Rows shared by both workers and bound to myListView. Callers clear it before a new load,
        /// and rows are added to it only on the UI thread.
        /// </summary>
        private List<ListViewItem> drugas = new List<ListViewItem>();
        /// <summary>
        /// Drugs from the last full download, handed to insertdb when that download ends.
        /// </summary>
        private List<drug> drugnotifilist = new List<drug>();
        /// <summary>
        /// Checks for other copies of the process every two seconds. It starts even before
        /// InitializeComponent.
        /// </summary>
        private DispatcherTimer dispatcherTimer1 = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// Next delay, in seconds, for the toast timer.
        /// </summary>
        private int timesnap = 5;
        private int zarb=1;
        public Main()
        {
            dispatcherTimer1.Tick += new EventHandler(dispatcherTimer_Tick);
            dispatcherTimer1.Interval = new TimeSpan(0, 0, 2);
            dispatcherTimer1.Start();
            InitializeComponent();
            this.DataContext = new DalleRa.viewmodel.DialogsViewModel();
            // With no key, or with a missing or empty verify value, the MainWindow dialog is shown
            // first. ShowDialog blocks, so the handlers below are wired only after that dialog
            // closes.
            var appreg = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\sinakey", false);
            if (appreg != null)
            {
                if (!String.IsNullOrEmpty((string)appreg.GetValue("verify")))
                {
                    myNotifyIcon.Visibility = Visibility.Visible;
                }
                else
                {
                    // Owner needs this window's handle, which is not made until it is shown.
                    new System.Windows.Interop.WindowInteropHelper(this).EnsureHandle();
                    mnw.Owner = this;
                    // This window stays hidden while the dialog is open.
                    this.Hide();
                    mnw.ShowDialog();
                }
            }
            else
            {
                mnw.ShowDialog();
            }
            // As a class handler, it runs when Return is pressed in any TextBox of the
            // application, including TextBoxes in other windows, and it always searches with
            // srchtxt's text.
            EventManager.RegisterClassHandler(typeof(TextBox), TextBox.KeyUpEvent, new KeyEventHandler(TextBox_KeyUp));
            worker.DoWork += worker_DoWork;
            worker.RunWorkerCompleted += worker_RunWorkerCompleted;
            workerq.DoWork += workerq_DoWork;
            workerq.RunWorkerCompleted += workerq_RunWorkerCompleted;
            mnw.Hide();

            // The saved notisave setting restores the toggle's state and decides whether both
            // notification timers run.
            if (Properties.Settings.Default.notisave)
            {
                noticheck.IsChecked = true;
                dispatcherTimerlocal.Start();
                dispatcherTimernet.Start();
            }
            else
            {
                noticheck.IsChecked = false;
                dispatcherTimerlocal.Stop();
                dispatcherTimernet.Stop();
            }
            dispatcherTimerlocal.Tick += new EventHandler(dispatcherTimer_Ticklocal);
            // Setting Interval on a running DispatcherTimer restarts its countdown with the new
            // value.
            dispatcherTimerlocal.Interval = new TimeSpan(0, 0, 5);
            dispatcherTimernet.Tick += new EventHandler(dispatcherTimer_Ticknet);
            // One hour and five seconds, that is 3605 seconds, between full reloads.
            dispatcherTimernet.Interval = new TimeSpan(1, 0, 5);

        }
        /// <summary>
        /// Runs on a worker thread. It fetches search results for the text passed to RunWorkerAsync
        /// and appends one row per result to drugas. e.Result carries the raw reply, so
        /// workerq_RunWorkerCompleted can tell a null reply, where nothing was read, from an empty
        /// one.
        /// </summary>
        private void workerq_DoWork(object sender, DoWorkEventArgs e)
        {
            string text = e.Argument.ToString();
            // The text is URL-escaped so that Persian letters and spaces survive in the query
            // string.
            string result = GET("https://drugprices.example/Bbot/get730.php?q="+Uri.EscapeDataString(text));

            // The reply is a comma-separated run of JSON objects, possibly with a trailing comma.
            // Wrapping it as {drug:[...]} and dropping ",]}" makes one array: "{..},{..}," becomes
            // "{drug:[{..},{..}]}". A null reply becomes "{drug:[]}", so the loop does nothing,
            // and malformed text throws and lands in e.Error.
            JToken drugs = JObject.Parse(("{drug:[" + result + "]}").Replace(",]}","]}"))["drug"];
            int count = 0;

            foreach (var item in drugs)
            {
                string drugname = (string)item["Drug_Fname"];
                // An empty, single-space or missing first name falls back to Drug_Lname.
                if (drugname == "" || drugname == " " || drugname ==null)
                {
                    drugname = (string)item["Drug_Lname"];
                }
                string codebimeh = (string)item["Drug_Code"];
                string azad = (string)item["Drug_Price_Azad"];
                string tamin = (string)item["Drug_Price_Tamin"];
                string khadamat = (string)item["Drug_Price_Khadamat"];
                string artesh = (string)item["Drug_Price_Artesh"];
                // count is the 1-based row number stored in conter.
                count += 1;
                // ListViewItem is a UI element and has to be created on the UI thread. Invoke
                // waits for the lambda, so the count it reads is the value for this item.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    ListViewItem drug1 = new ListViewItem();
                    if (count % 2 == 0)
                    {
                        drug drug2 = new drug();
                        drug2.conter = count;
                        drug2.name = drugname;
                        drug2.tamin = tamin;
                        drug2.azad = azad;
                        drug2.artesh = artesh;
                        drug2.khadamat = khadamat;
                        drug2.codeb = codebimeh;
                        drug1.Content = drug2;
                    }
                    else
                    {
                        drug drug3 = new drug();
                        drug3.conter = count;
                        drug3.name = drugname;
                        drug3.tamin = tamin;
                        drug3.azad = azad;
                        drug3.artesh = artesh;
                        drug3.khadamat = khadamat;
                        drug3.codeb = codebimeh;
                        drug1.Content = drug3;
                    }
                    drugas.Add(drug1);
                }));
            }
           // This is null when GET read nothing.
           e.Result= result;
        }
        /// <summary>
        /// Runs on the UI thread after a search, whether it succeeded or threw.
        /// </summary>
        private void workerq_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            prload.Visibility = Visibility.Hidden;
            myListView.ItemsSource = drugas;
            if (myListView.Items.Count < 1)
            {
                // Only a reply that was read gets the "nothing found" image. On a failed request or
                // an unreadable reply, the disconnected image is kept.
                if (e.Error == null && e.Result != null)
                {
                    dcimg.Source = new BitmapImage(new Uri("pack://application:,,,/DalleRa;component/robotnull.png"));
                }
                dcimg.Visibility = Visibility.Visible;
            }
            else
            {
               
                // When there are results, the image is reset to the disconnected one and hidden.
                dcimg.Source = new BitmapImage(new Uri("pack://application:,,,/DalleRa;component/robotdc.png"));
                dcimg.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// Parses like workerq_DoWork, but uses the full-list field names and sends no query. Each
        /// drug also gets its numeric id and is collected in drugnotifilist.
        /// </summary>
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            
            // Cleared first so that insertdb sees only drugs from this download.
            drugnotifilist.Clear();

            string result = GET("https://drugprices.example/Bbot/get730.php");
            JToken drugs = JObject.Parse(("{drug:[" + result + "]}").Replace(",]}", "]}"))["drug"];
            int count = 0;

            foreach (var item in drugs)
            {
                string uniqid = (string)item["id"];
                string drugname = (string)item["name"];
                string codebimeh = (string)item["code_bimeh"];
                string azad = (string)item["azad"];
                string tamin = (string)item["tamin"];
                string khadamat = (string)item["khadamat"];
                string artesh = (string)item["artesh"];
                count += 1;
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    ListViewItem drug1 = new ListViewItem();
                    if (count % 2 == 0)
                    {
                        drug drug2 = new drug();
                        drug2.conter = count;
                        drug2.name = drugname;
                        drug2.tamin = tamin;
                        drug2.azad = azad;
                        drug2.artesh = artesh;
                        drug2.khadamat = khadamat;
                        // Convert.ToInt32 turns a missing id (null) into 0. It throws
                        // FormatException on non-numeric text, which stops the loop and reaches
                        // worker_RunWorkerCompleted as e.Error.
                        drug2.id = Convert.ToInt32(uniqid);
                        drug2.codeb = codebimeh;
                        drug1.Content = drug2;
                        drugnotifilist.Add(drug2);
                    }
                    else
                    {
                        drug drug3 = new drug();
                        drug3.conter = count;
                        drug3.name = drugname;
                        drug3.tamin = tamin;
                        drug3.azad = azad;
                        drug3.artesh = artesh;
                        drug3.khadamat = khadamat;
                        drug3.id = Convert.ToInt32(uniqid);
                        drug3.codeb = codebimeh;
                        drug1.Content = drug3;
                        drugnotifilist.Add(drug3);
                    }
                    drugas.Add(drug1);
                }));
            }
        }
        /// <summary>
        /// Runs on the UI thread after a full download, including one that threw.
        /// </summary>
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            prload.Visibility = Visibility.Hidden;
            myListView.ItemsSource = drugas;
            // An unreadable reply shows the disconnected image, as a failed request does.
            if (e.Error != null)
            {
                dcimg.Source = new BitmapImage(new Uri("pack://application:,,,/DalleRa;component/robotdc.png"));
                dcimg.Visibility = Visibility.Visible;
            }
            // Runs even after an error and stores whatever drugs were read before it. New ids
            // become toasts through dispatcherTimer_Ticklocal.
            insertdb(drugnotifilist);
            // Both timers are started again only when the toggle is on.
            if (noticheck.IsChecked == true)
            {
                dispatcherTimerlocal.Start();
                dispatcherTimernet.Start();
            }
        }
        private void lvWorkList_SizeChanged(object sender, SizeChangedEventArgs e)
        {

        }

        /// <summary>
        /// Closing is always cancelled, so the window only hides. Only the Shutdown calls in the
        /// exit handlers end the application.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            this.Hide();
        }

        private void DockPanel_Loaded(object sender, RoutedEventArgs e)
        {
            ShutdownMode = ShutdownMode.OnExplicitShutdown;
        }
        /// <summary>
        /// Returns the response body decoded as UTF-8, or null when there is no connection or a
        /// WebException occurs. It is called from worker threads, so UI changes go through
        /// Dispatcher.Invoke, which waits for them. Exceptions other than WebException are not
        /// caught and reach the worker's e.Error.
        /// </summary>
        private string GET(string url)
        {
            if (InternetAvailability.IsInternetAvailable()) {
                WebRequest request = WebRequest.Create(url);
                try
                {
                    using (System.IO.Stream s = request.GetResponse().GetResponseStream())
                    {
                        using (System.IO.StreamReader sr = new System.IO.StreamReader(s, Encoding.UTF8))
                        {
                            return sr.ReadToEnd();
                        }
                    }

                }
                catch (WebException ex)
                {
                    // An HTTP error status still carries a response. Its body is read and dropped,
                    // and no image is shown.
                    WebResponse errorResponse = ex.Response;
                    if (errorResponse != null)
                    {
                        using (StreamReader sr = new StreamReader(errorResponse.GetResponseStream(), System.Text.Encoding.GetEncoding("utf-8")))
                        {
                            sr.ReadToEnd();

                        }
                    }
                    else {

                            // With no response at all, for example when the host cannot be
                            // reached, the disconnected image replaces the progress bar.
                            this.Dispatcher.Invoke((Action)delegate ()
                                    {
                                    dcimg.Source = new BitmapImage(new Uri("pack://application:,,,/DalleRa;component/robotdc.png"));
                                    dcimg.Visibility = Visibility.Visible;
                                    prload.Visibility = Visibility.Hidden;

                                });

                                    }
                    return null;
                }
            }
            else {
                // With no connection, no request is made, and the same disconnected image is
                // shown.
                this.Dispatcher.Invoke((Action)delegate ()
                {
                    dcimg.Source = new BitmapImage(new Uri("pack://application:,,,/DalleRa;component/robotdc.png"));
                    dcimg.Visibility = Visibility.Visible;
                    prload.Visibility = Visibility.Hidden;

                });
            }
            return null;

        }
        /// <summary>
        /// If exactly two processes named DalleRa were listed before the kill, the other copy has
        /// just been ended and this window is brought forward in its place.
        /// </summary>
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Both copies of the program run this tick, so whichever ticks first ends the other.
            Process currentProcess = Process.GetCurrentProcess();

            foreach (Process process in
                     Process.GetProcessesByName(currentProcess.ProcessName))
            {
                Process[] dalleRaProcesses = Process.GetProcessesByName("DalleRa");
                if (process.Id != currentProcess.Id)
                {
                    process.Kill();
                    if (dalleRaProcesses.Count() == 2)
                    {
                        if (IsVisible)
                        {
                            Activate();
                        }
                        else
                        {
                            ShowDialog();
                        }
                    }

                }
            }
           
        }


        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// The progress bar is shown on every render, but the full download starts only on the
        /// first.
        /// </summary>
        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            dcimg.Visibility = Visibility.Hidden;
            prload.Visibility = Visibility.Visible;
            if (_shown)
            {
                return;
            }
            _shown = true;

            if (!worker.IsBusy)
            {              
                 worker.RunWorkerAsync();                       
            }
          

        }

        /// <summary>
        /// Fires about once an hour while notifications are on.
        /// </summary>
        private void dispatcherTimer_Ticknet(object sender, EventArgs e)
        {
            drugas.Clear();
            myListView.ItemsSource = null;
            dcimg.Visibility = Visibility.Hidden;
            prload.Visibility = Visibility.Visible;
            // If a download or a search is already running, the tick only clears the list and
            // shows the progress bar, and the running job refills it.
            if (!worker.IsBusy && !workerq.IsBusy)
            {
                worker.RunWorkerAsync();
            }
        }

        public ShutdownMode ShutdownMode { get; private set; }

        /// <summary>
        /// Shows one unshown record from notifi.db as a toast per tick and sets the delay before
        /// the next tick. When no unshown record is left, it checks again every five seconds, and
        /// timesnap keeps its value across such gaps.
        /// </summary>
        private void dispatcherTimer_Ticklocal(object sender, EventArgs e)
        {
            using (var db = new LiteDatabase("notifi.db"))
            {
                var col = db.GetCollection<drug>("notification");

                // The database is opened and disposed on every tick, so the file is not held open
                // between ticks.
                if (col.Find(x => x.showed == false).Count() > 0)
                {
                    // Takes the last of the unshown records, in the order Find returns them.
                    drug r = col.Find(x => x.showed == false).Last();
                    // The toast holds the drug name and four price lines, each followed by the
                    // rial unit.
                    notifier.Notify<CustomNotification>(() =>
                    new CustomNotification(
                        r.name,
                        "قیمت آزاد: "+r.azad+" ریال ",
                        "قیمت تامین: " + r.tamin + " ریال ",
                        "قیمت خدمات: " + r.khadamat + " ریال ",
                        "قیمت ارتش: " + r.artesh + " ریال ",
                        null));
                    // Saving the flag keeps the record from being shown again and from being
                    // picked by the next tick.
                    r.showed = true;
                    col.Update(r);
                    dispatcherTimerlocal.Stop();
                    // Traced from the start value of 5, the delays are 5, 10, 20 and 40. At that
                    // point timesnap reaches 80, passes 40 and is reset to 2, so later rounds use
                    // 2, 4, 8, 16 and 32 before starting over at 2.
                    dispatcherTimerlocal.Interval = new TimeSpan(0,0,timesnap);

                    timesnap = timesnap + timesnap;
                    dispatcherTimerlocal.Start();
                    if(timesnap > 40)
                    {
                        timesnap = 2;
                    }

                }
                else
                {
                    // Stop and Start reset the countdown so that the next check comes five seconds
                    // from now.
                    dispatcherTimerlocal.Interval = new TimeSpan(0, 0, 5);
                    dispatcherTimerlocal.Stop();
                    dispatcherTimerlocal.Start();
                }
            }
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void Grid_TouchEnter(object sender, TouchEventArgs e)
        {

        }

        /// <summary>
        /// A manual refresh that follows the same steps as dispatcherTimer_Ticknet.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            drugas.Clear();
            myListView.ItemsSource = null;
            dcimg.Visibility = Visibility.Hidden;
            prload.Visibility = Visibility.Visible;
            if (!worker.IsBusy && !workerq.IsBusy)
            {
                worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Ending the application needs Shutdown, because Window_Closing only hides the window.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            this.Hide();
            Application.Current.Shutdown();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Hide();
        }

        /// <summary>
        /// Search button handler that follows the same steps as TextBox_KeyUp. It maps Arabic yeh
        /// and kaf to the Persian forms, alef with madda to plain alef, and Persian digits to
        /// ASCII, so "كد۱۲" becomes "کد12".
        /// </summary>
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            string textik = srchtxt.Text.Replace('ي', 'ی');
            textik = textik.Replace('آ', 'ا');
            textik = textik.Replace('ك', 'ک');
            textik = textik.Replace('۰', '0');
            textik = textik.Replace('۱', '1');
            textik = textik.Replace('۲', '2');
            textik = textik.Replace('۳', '3');
            textik = textik.Replace('۴', '4');
            textik = textik.Replace('۵', '5');
            textik = textik.Replace('۶', '6');
            textik = textik.Replace('۷', '7');
            textik = textik.Replace('۸', '8');
            textik = textik.Replace('۹', '9');
            myListView.ItemsSource = null;
            drugas.Clear();
            // Length >= 3 already rules out "" and " ", so the rule is at least three characters.
            // For example, "۱۲۳" becomes "123" and passes, while "ab" shows the robotdwr image and
            // sends no request.
            if (textik != "" && textik != " " && textik.Length >=3)
            {
                dcimg.Source = new BitmapImage(new Uri("pack://application:,,,/DalleRa;component/robotdc.png"));
                dcimg.Visibility = Visibility.Hidden;
                prload.Visibility = Visibility.Visible;
                // While either worker is busy, no search is started here.
                if (!worker.IsBusy && !workerq.IsBusy)
                {
                    workerq.RunWorkerAsync(textik);
                }
            }
            else
            {
                dcimg.Source = new BitmapImage(new Uri("pack://application:,,,/DalleRa;component/robotdwr.png"));
                dcimg.Visibility = Visibility.Visible;
                prload.Visibility = Visibility.Hidden;
            }

        }

        /// <summary>
        /// Gives the whole change in window width to column 1, so going from 800 to 900 pixels adds
        /// 100 to it. A change from a previous width of 0 is skipped, which keeps column 1 from
        /// growing by the full window width on first layout.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.WidthChanged)
            {
                if (e.PreviousSize.Width != 0)
                {


                    var gridView = myListView.View as GridView;
                    gridView.Columns[1].Width += e.NewSize.Width - e.PreviousSize.Width;
                }
            }
        }

        /// <summary>
        /// Starts a search only on Return; any other key returns at once.
        /// </summary>
        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            string textik = srchtxt.Text.Replace('ي', 'ی');
            textik = textik.Replace('آ', 'ا');
            textik = textik.Replace('ك', 'ک');
            textik = textik.Replace('۰', '0');
            textik = textik.Replace('۱', '1');
            textik = textik.Replace('۲', '2');
            textik = textik.Replace('۳', '3');
            textik = textik.Replace('۴', '4');
            textik = textik.Replace('۵', '5');
            textik = textik.Replace('۶', '6');
            textik = textik.Replace('۷', '7');
            textik = textik.Replace('۸', '8');
            textik = textik.Replace('۹', '9');

            myListView.ItemsSource = null;
            drugas.Clear();
            if (textik != "" && textik != " " && textik.Length >=3)
            {
                dcimg.Source = new BitmapImage(new Uri("pack://application:,,,/DalleRa;component/robotdc.png"));
                dcimg.Visibility = Visibility.Hidden;
                prload.Visibility = Visibility.Visible;
                if (!worker.IsBusy && !workerq.IsBusy)
                {
                    workerq.RunWorkerAsync(textik);
                }
            }
            else
            {
                dcimg.Source = new BitmapImage(new Uri("pack://application:,,,/DalleRa;component/robotdwr.png"));
                dcimg.Visibility = Visibility.Visible;
                prload.Visibility = Visibility.Hidden;
            }
        }
        private void enter(object sender, KeyEventArgs e)
        {

        }

        /// <summary>
        /// Saves the toggle in user settings so that the next start restores it, then starts both
        /// notification timers.
        /// </summary>
        private void ToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.notisave=noticheck.IsChecked.Value;
            Properties.Settings.Default.Save();
            dispatcherTimerlocal.Start();
            dispatcherTimernet.Start();
        }

        /// <summary>
        /// Saves the toggle and stops both timers, which ends both the toasts and the hourly
        /// reloads.
        /// </summary>
        private void noticheck_Unchecked(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.notisave = noticheck.IsChecked.Value;
            Properties.Settings.Default.Save();
            dispatcherTimerlocal.Stop();
            dispatcherTimernet.Stop();
        }
        /// <summary>
        /// Adds each drug whose id is not yet in the notification collection of notifi.db. Existing
        /// records keep their showed flag, so repeated downloads do not toast a drug that was
        /// already shown.
        /// </summary>
        public void insertdb(List<drug> drugs)
        {
            using (var db = new LiteDatabase("notifi.db"))
            {
                var col = db.GetCollection<drug>("notification");
              
                foreach (drug item in drugs){
                    var drg = col.FindOne(x => x.id == item.id);
                    // The unique index makes a second insert of an id throw. The FindOne check
                    // before Insert prevents that, also for an id repeated within the same list.
                    col.EnsureIndex(x => x.id, true);
                    if (drg == null)
                    {
                        col.Insert(item);
                    }
                }
            }
        }

        private void button_Click_3(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Shows every record of the druga collection in MyData.db, a separate file from notifi.db,
        /// as one JSON message, ordered by _id descending.
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
           using(LiteDatabase db = new LiteDatabase("MyData.db"))
            {
                MessageBox.Show(JsonConvert.SerializeObject(db.GetCollection<drug>("druga").Find(Query.All(Query.Descending),0,int.MaxValue)));
            }
        }

        private void button_Click_4(object sender, RoutedEventArgs e)
        {

            
        }

        /// <summary>
        /// Hides the window when it is visible; otherwise shows it modally.
        /// </summary>
        private void button_Click_5(object sender, RoutedEventArgs e)
        {
            if (IsVisible)
            {
                this.Hide();
                return;

            }
            this.ShowDialog();
        }

        private void MenuItem_Click_1(object sender, RoutedEventArgs e)
        {
            this.Hide();
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Brings the window forward when it is visible; otherwise shows it modally. The tray
        /// double-click does the same.
        /// </summary>
        private void MenuItem_Click_2(object sender, RoutedEventArgs e)
        {
            if (IsVisible)
            {
                this.Activate();

                return;

            }
            this.ShowDialog();
        }

        private void myNotifyIcon_TrayMouseDoubleClick(object sender, RoutedEventArgs e)
        {
            if (IsVisible)
            {
              this.Activate();

                return;

            }
            this.ShowDialog();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            myNotifyIcon.Visibility = Visibility.Hidden; // Hide the taskbar icon
        }

        /// <summary>
        /// Shows the list view's tooltip text in a message box on any mouse press on the list view.
        /// </summary>
        private void myListView_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ListView ds = sender as ListView;
            if (ds != null)
            MessageBox.Show(ds.ToolTip.ToString());
        }

        /// <summary>
        /// Opens a modal right-to-left window, owned by this one and sized to a detiaildialog built
        /// from the selected row's drug. Nothing happens when no row is selected.
        /// </summary>
        private void myListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ListViewItem row = myListView.SelectedItem as ListViewItem;
            if (row == null)
            {
                return;
            }
            Window details = new Window();
            details.Owner = this;
            details.FlowDirection = FlowDirection.RightToLeft;
            details.SizeToContent = SizeToContent.WidthAndHeight;
            details.Content = new DalleRa.viewmodel.detiaildialog(row.Content);
            details.ShowDialog();
        }
    }
    /// <summary>
    /// Win32 declarations for FindWindow and SendMessage, with window handles passed as int.
    /// </summary>
    class NativeMethods
    {
        [DllImport("User32.dll", EntryPoint = "FindWindow")]
        public static extern int FindWindow(
            string lpClassName,   // Pointer to a null-terminated
                                  // string specifying the class
                                  // name
            string lpWindowName   // Pointer to a null-terminated
                                  // string specifying the window
                                  // name
        );

        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(
            int hWnd,        // handle to destination window
            int Msg,         // message
            int wParam,      // first message parameter
            int lParam       // second message parameter
        );


    }
}
