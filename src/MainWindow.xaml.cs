/*
 * Sets up the main window by giving it a DialogsViewModel as data context and wiring a
 * BackgroundWorker whose work and completion handlers are both empty. Two handlers shut the
 * application down.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.ComponentModel;
using MaterialDesignThemes.Wpf;
using DalleRa.viewmodel;

namespace DalleRa
{
    public partial class MainWindow : Window
    {
        readonly BackgroundWorker worker = new BackgroundWorker();
        
        public MainWindow()
        {
            InitializeComponent();
            // These handlers run only once RunWorkerAsync is called on the worker.
            worker.DoWork += worker_DoWork;
            worker.RunWorkerCompleted += worker_RunWorkerCompleted;
            this.DataContext = new DialogsViewModel();
        }

        private void button_Click(object sender, RoutedEventArgs e)
        {

        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Shutdown ends the whole application, not only this window.
            Application.Current.Shutdown();
        }
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
        }
        void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

        }

        private void Window_Closed_1(object sender, EventArgs e)
        {
            // Shutting down on Closed ends the application even if other windows are still open.
            Application.Current.Shutdown();
        }

        private void button_Click_2(object sender, RoutedEventArgs e)
        {
           
         
        }
    }
    
}
