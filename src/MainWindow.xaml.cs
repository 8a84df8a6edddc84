/*
 * Reads the server name, SQL login, password, database name and a checkbox from the window, then
 * on a background task connects with SQL authentication and alters every non-system trigger on
 * each table of that database so its NotForReplication flag matches the checkbox. The fields carry
 * the inputs from the click handler to the task. Each altered trigger's name, or any error, is
 * shown in the output box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using System.Threading.Tasks;
namespace UpdateTriggerProperty
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : Window
	{
		string sqlServerLogin = string.Empty;
		string password = string.Empty;
		string remoteServerName = string.Empty;
		string dbName = string.Empty;
		bool notForReplication = false;
		public MainWindow()
		{
			InitializeComponent();
		}
		void RunButton_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				ExtractData();
			}
			catch(Exception ex)
			{
				LogErrorMessage(ex.Message);
			}
		}
		void ExtractData()
		{
			try
			{
				sqlServerLogin = SqlUserName.Text;
				password = SqlPassword.Password;
				remoteServerName = RemoteServerName.Text;
				dbName = DatabaseName.Text;
				// IsChecked is a nullable bool, and a null (indeterminate) state converts to
				// false.
				notForReplication = System.Convert.ToBoolean(NotForReplication.IsChecked);
				// Process returns once the task is queued, so exceptions thrown inside the task
				// never reach these catch blocks.
				Process();
			}
			catch(Exception ex)
			{
                LogErrorMessage(ex.Message);
			}
		}

		void Process()
		{
           
            Task.Factory.StartNew(() =>
            {
				try
				{
					ServerConnection conn = new ServerConnection(remoteServerName);
					conn.LoginSecure = false;
					conn.Login = sqlServerLogin;
					conn.Password = password;
					Server server = new Server(conn);
					Database db = server.Databases[dbName];
					foreach(Microsoft.SqlServer.Management.Smo.Table tbl in db.Tables)
					{
						foreach(Microsoft.SqlServer.Management.Smo.Trigger trig in tbl.Triggers)
						{
							if(!trig.IsSystemObject)
							{
								trig.TextMode = false;
								trig.NotForReplication = notForReplication;
								trig.TextMode = true;
								// Alter sends each trigger's change to the server separately, so
								// an error stops the run partway, leaving earlier triggers already
								// changed.
								trig.Alter();
								// The worker thread cannot touch the TextBox directly, so the
								// update is queued on its dispatcher; each name overwrites the
								// last.
								OutputBox.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(()=>OutputBox.Text = trig.Name));
							}
						} //trigger iteration					
					} // table iteration
				}
				catch(Exception ex)
				{
					LogErrorMessageAsync(ex.Message);
				}				
            });  
		}
		
		/// <summary>
		/// Must run on the UI thread, so it is only called from the click path.
		/// </summary>
		void LogErrorMessage(string message)
		{
			OutputBox.Text = string.Empty;
			OutputBox.Text = "An Error Occured\n";
			OutputBox.Text += message;
		}
        /// <summary>
        /// Same output as LogErrorMessage, but queued through the dispatcher so the background task
        /// can call it.
        /// </summary>
        void LogErrorMessageAsync(string message)
        {
			Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,new Action(()=>
				{
								OutputBox.Text = string.Empty;
				                OutputBox.Text = "An Error Occured\n";
				                OutputBox.Text += message;
	                        }));
        }
	}
}
