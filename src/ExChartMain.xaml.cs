/*
 * Downloads humidity-logger readings over a serial port and derives dew point, wet bulb and mixing
 * ratio from each temperature and relative-humidity pair. It lists the results in a grid, saves
 * them as a txt, csv or xml file, and charts or prints chosen measurements. A download opens the
 * port, pulses DTR and starts a timer: port_DataReceived appends accepted lines to theInfo, and
 * OnTimedEvent closes the port once the device stays quiet, which makes SerialPortClose pass
 * theInfo to writeDataToGrid and then saveToFile. A saved txt or csv file can instead be loaded
 * straight into lstFinalOutput and the grid, and the chart check boxes pass a field index of
 * lstFinalOutput to generateSelectedChart. Serial events and timer ticks arrive on other threads,
 * so grid and chart work is marshalled to the UI thread through the dispatcher, while the receive
 * handler and the timer share a few fields to detect the end of the stream.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Charts;
using System.Timers;
using System.Reflection;
using System.ComponentModel;
using System.Text;

namespace ExChartRH520
{
    /// <summary>
    /// Interaction logic for ExChartMain.xaml
    /// </summary>
    public partial class ExChartMain :Window
    {
        #region PRIVATE OBJECTS
        /// <summary>
        /// Set in the constructor to the folder holding the running assembly; only the help menu
        /// uses it, to open its Docs subfolder.
        /// </summary>
        private static string path_my_exe;                                          //exe folder location
        /// <summary>
        /// Set in the constructor under the user's Personal folder; saved files go here, and the
        /// file-open dialog and the open-location menu start here.
        /// </summary>
        private static string path_my_docs;                                         //exechart 520 documents location
        /// <summary>
        /// Replaced by a new SerialPort on every download; closed by the timer, by a new download,
        /// by an open failure or when the window closes.
        /// </summary>
        private SerialPort sp;
        /// <summary>
        /// Static, created with room for 49300 lines on each download, filled by port_DataReceived
        /// and set to null by writeDataToGrid once processed, which stops a second close from
        /// processing it again.
        /// </summary>
        private static List<string> theInfo;                                        //list of read data from SerialPort
        /// <summary>
        /// Recreated on each download; its Elapsed event runs OnTimedEvent on a thread-pool thread,
        /// because no SynchronizingObject is set.
        /// </summary>
        private System.Timers.Timer aTimer;                                         //Timer object for delay reading of SerialPort data stream
        private string portUsed;                                                    //SerialPort selected from combobox
        /// <summary>
        /// Count of accepted serial lines, reset to 0 when a port is opened; it drives the
        /// "Receiving" counter, and the value 1 triggers a release of any window drag.
        /// </summary>
        private int iRow;                                                           //FOR BUILDING THE GRID WITH DATA ON A GIVEN ROW
        /// <summary>
        /// Set to false at the start of each line read and back to true by a kept line or by each
        /// timer tick; OnTimedEvent requires it to be true before closing the port.
        /// </summary>
        private bool isCompleted;                                                   //ASSOCIATED WITH SERIALPORT READ
        /// <summary>
        /// "°F" or "°C", taken from the unit letter of the last line writeDataToGrid handles; chart
        /// series names append it.
        /// </summary>
        private String temperatureUnit;                                             //Temperature chart label value
        private bool inDrag;                                                        //To allow main window to be dragged via using point where the mouse fell on the window
        private Point anchorPoint;                                                  //To allow main window to be dragged via using point where the mouse fell on the window   
        /// <summary>
        /// "(GPP)" or "(g/Kg)", set the same way as temperatureUnit; it ends the mix-ratio header
        /// of saved files and the mixed-ratio series name.
        /// </summary>
        private String mixRatioUnit;                                                //To allow mixed ratio grid column header to assume correct abbrev of value 
        /// <summary>
        /// Length of the last line read by port_DataReceived; the timer resets it to 0 each tick,
        /// so a non-zero value means a line arrived during the current interval.
        /// </summary>
        private int read_line_data_length;                                          //FOR TERMINATING SERIAL PORT DATA READ BASED ON PORT CONVERSION BY DEVICE :-()
        /// <summary>
        /// Fields of the last line read; like read_line_data_length, set by each read and cleared
        /// by each tick, so null together with a zero length means no line came in since the
        /// previous tick.
        /// </summary>
        private string[] tkRHData;                                                  //FOR TERMINATING SERIAL PORT DATA READ BASED ON PORT CONVERSION BY DEVICE :-()
        /// <summary>
        /// One comma-separated line per reading, eight fields: row number, date, time, temperature,
        /// dew point, wet bulb, mix ratio and RH. saveToFile writes it and generateSelectedChart
        /// reads fields 3 to 7 from it; null means no data is loaded.
        /// </summary>
        private List<string> lstFinalOutput;                                        //The output to be shown in grids and chart
        /// <summary>
        /// Built when the first chart series is added, with its Y axis fixed from -20 to 140.
        /// </summary>
        private XYDiagram2D xyds;                                                   //Used to add To/Remove From chart
        /// <summary>
        /// The series most recently created by a chart check box; each check creates a fresh one.
        /// </summary>
        private LineSeries2D lineSeries;                                            //Used to add To/Remove From chart

        /// <summary>
        /// Opened through the shell by the website menu item.
        /// </summary>
        private const string PELRARIA_URL =
            "http://www.pelraria.example/instruments/";
        /// <summary>
        /// Index in chartRH.Diagram.Series of the temperature series, recorded as the series count
        /// just before generateSelectedChart adds it; unchecking uses it to find that series.
        /// </summary>
        private int idTempPoint;
        /// <summary>
        /// Index of the dew-point series, recorded in the same way as idTempPoint.
        /// </summary>
        private int idDewPoint;
        /// <summary>
        /// Index of the wet-bulb series, recorded in the same way as idTempPoint.
        /// </summary>
        private int idWetBulb;
        /// <summary>
        /// Index of the mixed-ratio series, recorded in the same way as idTempPoint.
        /// </summary>
        private int idMixedRat;
        /// <summary>
        /// Index of the humidity series, recorded in the same way as idTempPoint.
        /// </summary>
        private int idHumid;

        /// <summary>
        /// Holds the last raw line read from the port after trimming; it is reset to empty before
        /// each read.
        /// </summary>
        private string read_line_data = String.Empty;                               //FOR TERMINATING SERIAL PORT DATA READ BASED ON PORT CONVERSION BY DEVICE :-()
        /// <summary>
        /// Raised by one for each chart series checked, lowered by one for each unchecked and reset
        /// to -1 when the chart is cleared.
        /// </summary>
        private int chartIDIndex = -1;

        #endregion

        #region CONSTRUCTOR
        /// <summary>
        /// Fills the port list before the folder paths are set, so the port combo box is ready when
        /// the window appears.
        /// </summary>
        public ExChartMain()
        {
            InitializeComponent();
            // Chart options start hidden, and tabParent_SelectionChanged shows them only while the
            // chart tab is selected.
            grpChartOptions.Visibility = Visibility.Hidden;
            getCOMPorts();
            // The folder is built by string concatenation with backslashes, and every later file
            // path is built the same way from this value.
            path_my_docs = Environment.GetFolderPath(
                        Environment.SpecialFolder.Personal)
                        + "\\Pelraria Instruments\\RH520";

            path_my_exe = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            // Creating the Docs subfolder also creates path_my_docs itself, so later checks for
            // path_my_docs find it unless it is removed while the program runs.
            if (!Directory.Exists(path_my_docs + "\\Docs"))
            {
                Directory.CreateDirectory(path_my_docs + "\\Docs");
            }

        }
        #endregion


        #region PORT ACCESS METHODS

        //GET LIST OF COM PORTS
        private void getCOMPorts()
        {
            // Only forwards to refreshCOMPorts, which the refresh button also calls directly.
            refreshCOMPorts();
        }


        //REFRESH COM PORT LIST
        private void refreshCOMPorts()
        {
            // The wait cursor is set through updateStatusBar's queued call and cleared by the
            // false call at the end.
            updateStatusBar(true);

            cmbPorts.Items.Clear();
            // The placeholder item is what imgDownloadData_MouseDown detects, by the word
            // "SELECT", to refuse a download with no port picked.
            cmbPorts.Items.Add(" - SELECT PORT- ");

            foreach (string s in SerialPort.GetPortNames())
            {
                // A space is inserted after the third character, so "COM3" shows as "COM 3";
                // SerialPortOpen removes all spaces again before opening the port.
                cmbPorts.Items.Add(s.Insert(3, " "));
            }

            // An empty property path sorts the items by their own string value, so "COM 10" comes
            // before "COM 3".
            cmbPorts.Items.SortDescriptions.Add(
                new System.ComponentModel.SortDescription(
                    "", ListSortDirection.Ascending));

            // Index 0 is whatever item comes first after sorting.
            cmbPorts.SelectedIndex = 0;

            updateStatusBar(false);
        }


        //OPEN SERIAL PORT
        private void SerialPortOpen()
        {
            // All of the opening work runs inside one Invoke on the UI thread, because it reads
            // cmbPorts.Text and is called from a mouse handler there.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Input,
              new Action(() =>
              {
                  try
                  {                    
                      // A port still open from an earlier download has its timer stopped and is
                      // closed first; SerialPortClose then processes and saves whatever that
                      // download had collected.
                      if (sp != null && sp.IsOpen)
                      {
                          aTimer.Enabled = false;
                          SerialPortClose(sp);
                      }

                      sp = new SerialPort(cmbPorts.Text.Replace(" ", ""));
                      // Resetting iRow and lstFinalOutput and creating a new theInfo starts a
                      // fresh download; while lstFinalOutput is null the chart calls return
                      // without drawing.
                      iRow = 0;
                      lstFinalOutput = null;
                      aTimer = new System.Timers.Timer();
                      theInfo = new List<string>(49300);
                      portUsed = cmbPorts.Text.Replace(" ", "");

                      sp.PortName = cmbPorts.Text.Replace(" ", "");
                      // The port is set to 57600 baud, 8 data bits, no parity, one stop bit and no
                      // handshake.
                      sp.DataBits = 8;
                      sp.BaudRate = 57600;
                      sp.Parity = Parity.None;
                      sp.StopBits = StopBits.One;
                      sp.Handshake = Handshake.None;

                      // The handler is attached before Open so that no early line is missed; it
                      // fires on a serial thread and waits on Dispatcher.Invoke until the UI
                      // thread is free.
                      sp.DataReceived +=
                                         new SerialDataReceivedEventHandler(port_DataReceived);

                      sp.Open();
                      // DTR is held high for 8000 ms, and Thread.Sleep blocks the UI thread for
                      // that time, so received lines wait in the port buffer until the sleep ends
                      // and the queued receive calls run.
                      sp.DtrEnable = true;
                      updateStatusBar(true, "-----", "-----", "Opening port....");
                      System.Threading.Thread.Sleep(8000);
                      sp.DtrEnable = false;

                      // The timer starts only after the DTR pulse, and each 5700 ms tick runs
                      // OnTimedEvent to test for a quiet interval.
                      aTimer.Elapsed += new ElapsedEventHandler(OnTimedEvent);
                      aTimer.Interval = 5700;
                      aTimer.Enabled = true;
                  }

                  catch (Exception ex)
                  {
                      MessageBox.Show
                          (ex.Message, "ERROR:",
                          MessageBoxButton.OK,
                          MessageBoxImage.Hand);

                      aTimer.Enabled = false;

                      if (sp != null && sp.IsOpen)
                      {
                          SerialPortClose(sp);
                      }

                      ReleaseMouseCapture();
                      inDrag = false;
                      updateStatusBar(false);
                  }
              }));
        }
        

        //CLOSE SERIAL PORT
        private void SerialPortClose(SerialPort p)
        {
            // Can run on the timer thread or the UI thread, and the grid and file work it starts
            // marshal themselves to the UI thread.
            try
            {
                if (p.IsOpen)
                {
                    // DTR is dropped and the thread waits 1500 ms before Close; when called from
                    // the timer, that wait blocks only the timer's thread.
                    p.DtrEnable = false;
                    updateStatusBar(false, null, null, "Closing COM port, please wait...");
                    System.Threading.Thread.Sleep(1500);
                    p.Close();
                }

                // Processing happens only when lines were collected, and theInfo is null after a
                // first processing, so closing twice does not repeat it.
                if (theInfo != null && theInfo.Count > 0)
                {
                    writeDataToGrid();
                }

                // This status text is queued after the ones writeDataToGrid queued, so it is shown
                // last.
                updateStatusBar(false, null, null, "Process completed!");
            }

            catch (Exception ex)
            {
                updateStatusBar(false);
                MessageBox.Show
                    (ex.Message, "ERROR:",
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand);
            }
        }
        #endregion
        #region PORT READ/GRID WRITE
        private void writeDataToGrid()
        {
            // The whole pass runs synchronously on the UI thread because it sets a column header
            // and adds grid rows; a caller on the timer thread waits until it ends.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Input,
              new Action(() =>
              {
                  #region VARIABLE DEFS
                  updateStatusBar(true);
                  // The list gets a little more room than the count of raw lines, since each kept
                  // line yields exactly one output line.
                  lstFinalOutput = new List<string>(theInfo.Count + 5);

                  string[] tkLine = null;
                  double theCelcius = 0;
                  double humidity = 0;
                  double vaporLocal = 0;

                  double dewpoint = 0;

                  double wetBulb = 0;
                  double mixedRatio = 0;

                  // These coefficients, with F, G and K below, feed the saturation-pressure
                  // expression, which is evaluated with the temperature in kelvin.
                  double A = -27405.526;
                  double B = 97.5413;
                  double C = -.146244;
                  double D = .00012558;
                  double E = -.00000004850200000;

                  double F = 4.34903;
                  double G = .0039381;
                  double K = 22105649.25;

                  double humidityRatio = 0;

                  // 101325 is the standard sea-level atmosphere in pascals; the humidity ratio
                  // below is computed from it and vaporLocal, so both are taken in the same unit.
                  double atmPressure = 101325;
                  double saturationPressure = 0;

                  #endregion


                  // Each raw line was stored by port_DataReceived as date, time, temperature, unit
                  // letter, RH, field five and then three empty slots, so a split gives nine
                  // fields, with indices 6 to 8 empty and ready for the computed values.
                  for (int i = 0; i < theInfo.Count; i++)
                  {
                      #region TEMP F OR C? 
                      // cleanString removes "?", "--" and ";" first, so a reading sent as "--"
                      // becomes an empty field and fails the check that follows.
                      tkLine = cleanString(theInfo[i]).Split(',');

                      // Lines with an empty temperature, RH or field five are skipped without
                      // output, and the row number i + 1 is kept from the raw index, so the
                      // numbers in the output can have gaps.
                      if (!String.IsNullOrWhiteSpace(tkLine[2]) && !String.IsNullOrWhiteSpace(tkLine[4])
                          && !String.IsNullOrWhiteSpace(tkLine[5]))
                      {
                          // Only "F" and "C" set the values; any other unit letter leaves
                          // theCelcius, wetBulb and saturationPressure as the previous line left
                          // them (0 before the first) and follows the Celsius formatting path
                          // below.
                          if (tkLine[3].Equals("F"))
                          {
                              if (i == 0)
                              {
                                  // The header is set only from the first raw line; if that line
                                  // is skipped, the header keeps the text it had before.
                                  dGMixRatHD.Header = "MIX RATIO (GPP)";
                              }

                              mixRatioUnit = "(GPP)";
                              temperatureUnit = "°" + "F";
                              // Fahrenheit is turned into Celsius for every formula, so 68 °F
                              // gives (68 - 32) * 5 / 9 = 20 °C.
                              theCelcius = (Convert.ToDouble(tkLine[2]) - 32) * 5 / 9;
                              // Wet bulb is a polynomial in the Celsius temperature and the RH
                              // percentage from field 4, and the result is in Celsius; the
                              // Fahrenheit path converts it back later.
                              wetBulb = -5.806 + 0.672 * theCelcius + -0.006 * theCelcius * theCelcius +
                              (0.061 + 0.004 * theCelcius + 0.000099 * theCelcius * theCelcius) * Convert.ToDouble(tkLine[4]) +
                              (-0.000033 - 0.000005 * theCelcius - 0.0000001 * theCelcius * theCelcius) * Convert.ToDouble(tkLine[4]) *
                              Convert.ToDouble(tkLine[4]);
                              // theCelcius + 273.15 is the temperature in kelvin, and the exponent
                              // divides a fourth-degree polynomial in it by F*T - G*T².
                              saturationPressure = K * Math.Exp((A + B * (theCelcius + 273.15) +
                                  C * Math.Pow((theCelcius + 273.15), 2) + D * Math.Pow((theCelcius + 273.15), 3) +
                                  E * Math.Pow((theCelcius + 273.15), 4)) / (F * (theCelcius + 273.15) -
                                  G * Math.Pow((theCelcius + 273.15), 2)));
                          }
                              //CELCIUS
                          else if (tkLine[3].Equals("C"))
                          {
                              // Same as the Fahrenheit branch but without conversion, and the
                              // mix-ratio unit is grams per kilogram.
                              if (i == 0)
                              {
                                  dGMixRatHD.Header = "MIX RATIO (g/Kg)";
                              }

                              mixRatioUnit = "(g/Kg)";
                              temperatureUnit = "°" + "C";
                              theCelcius = (Convert.ToDouble(tkLine[2]));
                              wetBulb = -5.806 + 0.672 * theCelcius + -0.006 * theCelcius * theCelcius +
                              (0.061 + 0.004 * theCelcius + 0.000099 * theCelcius * theCelcius) * Convert.ToDouble(tkLine[4]) +
                              (-0.000033 - 0.000005 * theCelcius - 0.0000001 * theCelcius * theCelcius) * Convert.ToDouble(tkLine[4]) *
                              Convert.ToDouble(tkLine[4]);
                              saturationPressure = K * Math.Exp((A + B * (theCelcius + 273.15) +
                                  C * Math.Pow((theCelcius + 273.15), 2) + D * Math.Pow((theCelcius + 273.15), 3) +
                                  E * Math.Pow((theCelcius + 273.15), 4)) / (F * (theCelcius + 273.15) -
                                  G * Math.Pow((theCelcius + 273.15), 2)));
                          }

                          //ACTUAL                    
                          vaporLocal = Convert.ToDouble(tkLine[4]) / 100 * saturationPressure;

                          // vaporLocal is the RH percentage divided by 100 times the saturation
                          // pressure. Below 0 °C the dew point comes from the log of that vapour
                          // pressure; otherwise it comes from RH and temperature alone.
                          if (theCelcius < 0)
                          {
                              dewpoint = -60.45 + 7.0322 * Math.Log(vaporLocal) + 0.37 * Math.Pow(Math.Log(vaporLocal), 2);
                          }
                          else
                          {
                              // At 20 °C and 50 % RH: ln(0.5) = -0.6931 and 17.625*20/263.04 =
                              // 1.3401, so 243.04*0.6470 / (17.625 + 0.6931 - 1.3401) = 157.25 /
                              // 16.978 ≈ 9.26 °C. An RH of 0 makes the log negative infinity, and
                              // the result is NaN.
                              dewpoint = 243.04 * (Math.Log(Convert.ToDouble(tkLine[4])
                                  / 100) + 17.625 * theCelcius / (243.04 + theCelcius)) / (17.625 - Math.Log(Convert.ToDouble(tkLine[4])
                                  / 100) - 17.625 * theCelcius / (243.04 + theCelcius));
                          }

                          String theDateTime = String.Concat(
                                                    Convert.ToDateTime(tkLine[0]).ToShortDateString(),
                                                     " : ",
                                                     Convert.ToDateTime(tkLine[1]).ToShortTimeString()
                                                     );


                          #region ROUND OFF THE CONTENTS
                          // In this branch the Celsius results are turned back into Fahrenheit.
                          // The mixing ratio is scaled by 1000 and then by the fixed factor used
                          // for the "(GPP)" column.
                          if (tkLine[3].Equals("F"))
                          {
                              wetBulb = wetBulb * 1.8 + 32;
                              dewpoint = dewpoint * 9 / 5 + 32;
                              // The ratio is 0.6219 * e / (101325 - e); for example e = 1169 gives
                              // 727.0 / 100156 ≈ 0.00726, which is 7.26 after the scaling by 1000.
                              humidityRatio = 0.6219 * vaporLocal / (atmPressure - vaporLocal);
                              mixedRatio = humidityRatio * 1000 * 7.000027216;
                              humidity = Math.Round(Convert.ToDouble(tkLine[4]), 2);
                              dewpoint = Math.Round(dewpoint, 2);
                              wetBulb = Math.Round(wetBulb, 2);
                              mixedRatio = Math.Round(mixedRatio, 2);
                              // The computed values fill the empty slots 6 to 8 of the split line,
                              // and the grid row below reads them from there.
                              tkLine[6] = dewpoint.ToString();
                              tkLine[7] = wetBulb.ToString();
                              tkLine[8] = mixedRatio.ToString();
                              

                              // Output fields are row number, date, time, temperature in the
                              // device's own unit, dew point, wet bulb, mix ratio and RH;
                              // saveToFile and generateSelectedChart depend on this order.
                              lstFinalOutput.Add((i + 1) + "," + tkLine[0] + "," + tkLine[1] + "," +
                                  tkLine[2] + "," + dewpoint + "," + wetBulb + "," +
                                  mixedRatio + "," + humidity);
                          }
                          else
                          {
                              // Celsius path: the values stay in Celsius, and the mixing ratio is
                              // humidityRatio times 1000 with no further factor.
                              wetBulb = Math.Round(wetBulb, 2);
                              humidityRatio = 0.6219 * vaporLocal / (atmPressure - vaporLocal);
                              // Multiplying by 1000 gives grams per kilogram.
                              mixedRatio = humidityRatio * 1000;

                              humidity = Math.Round(Convert.ToDouble(tkLine[4]), 2);
                              dewpoint = Math.Round(dewpoint, 2);
                              wetBulb = Math.Round(wetBulb, 2);
                              mixedRatio = Math.Round(mixedRatio, 2);
                              tkLine[6] = dewpoint.ToString();
                              tkLine[7] = wetBulb.ToString();
                              tkLine[8] = mixedRatio.ToString();

                              lstFinalOutput.Add((i + 1) + "," + tkLine[0] + "," + tkLine[1] +
                                  "," + tkLine[2] + "," + tkLine[6] + "," +
                                  tkLine[7] + "," + tkLine[8] + "," +
                                  humidity);
                          }
                          #endregion
                          #endregion

                          //CLEARING AND LOADING GRID
                          dgData.Items.Add(new RHColumnNames()
                          {
                              dGRowNum = (i + 1).ToString(),
                              dGDate = tkLine[0],
                              dGTime = tkLine[1],
                              dGTemp = tkLine[2] + " °" + tkLine[3],
                              dGDpoint = tkLine[6] + " °" + tkLine[3],
                              dGWetBulb = tkLine[7] + " °" + tkLine[3],
                              dGMixRat = tkLine[8],
                              dGRh = humidity.ToString() + tkLine[5]
                          });

                          // These status updates are queued with BeginInvoke while this loop holds
                          // the UI thread, so they take effect once the pass has returned.
                          updateStatusBar(true, null, "Processing: " + (i + 1).ToString("#,0"), "please wait....");
                      }
                  }

                  // Clearing theInfo marks the data as processed, and SerialPortClose checks for
                  // null before processing again.
                  theInfo = null;
                  // The unit letter of the last line read is passed for the file header, and the
                  // target file type comes from the export radio buttons.
                  saveToFile(lstFinalOutput, tkLine[3]);
                  updateStatusBar(false, null, null, "Process completed!");
              }));
        }
        
        //Remove non-required stuff for what should be empty or not present values
        private string cleanString(string isDirty)
        {
            // These markers stand for missing or unreadable values; "?25.1" becomes "25.1" and
            // "--" becomes empty.
            string[] cleaners = new string[3] { "?", "--", ";" };

            for (byte x = 0; x < cleaners.Length; x++)
            {
                isDirty = isDirty.Replace(cleaners[x], "");
            }

            // Trim removes spaces only at the two ends of the whole line, not around each
            // comma-separated field.
            return isDirty.Trim();
        }


        //Save output data list to file (as selected)
        private void saveToFile(List<string> lstOutput, string TemperatureSign)
        {
            // The name stamp joins year, day, month and the short time with colons and spaces
            // removed, so "14:05" adds "1405"; two saves in the same minute produce the same name.
            StreamWriter sw = null;
            string theTimeToNow =
                DateTime.Today.Year.ToString() + "-" +
                 DateTime.Today.Day.ToString() + "-" +
                                    DateTime.Today.Month.ToString() + "-" +
                                    DateTime.Now.ToShortTimeString()
                                    .Replace(":", "")
                                    .Replace(" ", "");

            #region TXT FORMAT OUTPUT
            try
            {
                // The checked radio button picks the extension; txt and csv get the same
                // comma-separated content, and with no button checked the method returns without
                // writing.
                if (rdoTxt.IsChecked == true)
                {
                    updateStatusBar(true, null, null, "Writing to file, please wait!");

                    if (!Directory.Exists(path_my_docs))
                    {
                        Directory.CreateDirectory(path_my_docs);
                    }

                    // Passing false overwrites any existing file of the same name rather than
                    // appending to it.
                    sw = new StreamWriter
                        (path_my_docs + "\\RH520_" + theTimeToNow + ".txt", false);

                    sw.AutoFlush = true;
                }
                #endregion
                #region CSV FORMAT OUTPUT
                else if (rdoCsv.IsChecked == true)
                {
                    updateStatusBar(true, null, null, "Writing to file, please wait!");

                    if (!Directory.Exists(path_my_docs))
                    {
                        Directory.CreateDirectory(path_my_docs);
                    }

                    // UTF8Encoding(true) writes a byte-order mark at the start of the csv, while
                    // the txt and xml writers use the StreamWriter default of UTF-8 without one.
                    sw = new StreamWriter
                        (path_my_docs + "\\RH520_" + theTimeToNow + ".csv", false, new UTF8Encoding(true));

                    sw.AutoFlush = true;
                }
                #endregion
                #region XML FORMAT OUTPUT
                else if (rdoXml.IsChecked == true)
                {
                    updateStatusBar(true, null, null, "Writing to file, please wait!");

                    if (!Directory.Exists(path_my_docs))
                    {
                        Directory.CreateDirectory(path_my_docs);
                    }

                    sw = new StreamWriter
                        (path_my_docs + "\\RH520_" + theTimeToNow + ".xml", false);

                    sw.AutoFlush = true;
                }
                else
                {
                    return;
                }
                #endregion

            }
            catch (Exception ex)
            {
                // Any failure to create the folder or the file is reported here, and nothing is
                // written.
                MessageBox.Show("Unable to create file in:" + "\n" +
                    path_my_docs + "\n\n" + ex.Message,
                   "Permission Exception",
                   MessageBoxButton.OK,
                   MessageBoxImage.Hand);

                return;
            }

            // With an empty list the txt or csv file is created, but no header and no rows are
            // written.
            for (int i = 0; i < lstOutput.Count; i++)
            {
                // Each line is split into the eight fields laid out by writeDataToGrid.
                string[] tkLine = lstOutput[i].Replace("?", "").Split(',');

                if (rdoTxt.IsChecked == true || rdoCsv.IsChecked == true)
                {
                    if (i == 0)
                    {
                        // The header row is written only before the first data row; the
                        // temperature unit comes from the parameter and the mix-ratio unit from
                        // the mixRatioUnit field.
                        sw.WriteLine("#" + "," + "DATE" + "," + "TIME" + "," + "TEMP °" + TemperatureSign + "," +
                            "DEW POINT" + "," + "WET BULB" + "," + "MIX RATIO" + mixRatioUnit + "," +
                            "RH %");
                    }

                    // A status update is queued for each row written.
                    updateStatusBar(true, null, null, "Writing to file, please wait!");

                    sw.WriteLine(tkLine[0] + "," + tkLine[1] + "," + tkLine[2] + "," + tkLine[3] + "," +
                        tkLine[4] + "," + tkLine[5] + "," + tkLine[6] + "," + tkLine[7]);
                }
                else if (rdoXml.IsChecked == true)
                {
                    // The declaration and the opening root element are written only before the
                    // first row, and the closing root element is added after the loop.
                    if (i == 0)
                    {
                        sw.WriteLine("<?xml version=\"1.0\"?>");
                        sw.WriteLine("<data>");

                        updateStatusBar(true, null, null, "Writing to file, please wait!");
                    }

                    // Each reading becomes one element whose id attribute is the row number, with
                    // the seven values as child elements on the next line.
                    sw.WriteLine("<RH520 id=\"" + tkLine[0] + "\">");
                    sw.WriteLine("<date>" + tkLine[1] + "</date>" + "<time>" + tkLine[2] + "</time>" + "<temp>" + tkLine[3] + "</temp>" +
                    "<dewpoint>" + tkLine[4] + "</dewpoint>" + "<wetbulb>" + tkLine[5] + "</wetbulb>" + "<mixratio>" +
                    tkLine[6] + "</mixratio>" + "<rh>" + tkLine[7] + "</rh>");
                    sw.WriteLine("</RH520>");
                }
            }

            if (rdoXml.IsChecked == true)
            {
                sw.WriteLine("</data>");
            }

            // AutoFlush was on, so every line reached the file as it was written; Close then
            // releases the file.
            sw.Close();
            if (Directory.Exists(path_my_docs))
            {
                updateStatusBar(true, null, null, "Saving file, please wait!");
                // Explorer is opened on the output folder after every save.
                System.Diagnostics.Process.Start("explorer.exe", path_my_docs);
            }
        }


        //Update status bar control (also used as FeedBack during method processing)
        private void updateStatusBar(bool toggleCursor, string lblCntStart = null,
            string lblCntFinish = null, string lblCurrStat = null)
        {

            // BeginInvoke queues the change without waiting, so any thread can call this. Calls
            // queued at the same priority run in the order they were made.
            Application.Current.Dispatcher.BeginInvoke(
                DispatcherPriority.Input,
                new Action(() =>
                {
                    // true sets the global wait cursor and false clears it, for the whole
                    // application and not just this window.
                    if (toggleCursor)
                    {

                        System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                    }
                    else
                    {
                        System.Windows.Input.Mouse.OverrideCursor = null;
                    }
                    
                    // A null argument leaves the matching label as it is, so callers pass only the
                    // labels they want to change.
                    if (lblCntFinish != null)
                    {
                        lblCountFinish.Content = lblCntFinish;
                    }

                    if (lblCntStart != null)
                    {
                        lblCountStart.Content = lblCntStart;
                    }

                    if (lblCurrStat != null)
                    {
                        lblCurrentStatus.Content = lblCurrStat;
                    }

                }));
        }
        #endregion

        #region CHART GENERATION/REMOVAL CALLS
        /// <summary>
        /// The displayName parameter is not read; the callers set the series name themselves before
        /// calling.
        /// </summary>
        private void generateSelectedChart(LineSeries2D lss, string displayName, int measurementIndex)
        {
            // No processed or loaded data means nothing to plot, and the series is not added to
            // the chart.
            if (lstFinalOutput == null)
            {
                return;
            }

            Application.Current.Dispatcher.Invoke(DispatcherPriority.Input,
              new Action(() =>
              {
                  Double chartable = 0;
                  String theDateTime;
                  String[] sliced = new string[8];
                  int countOfData = lstFinalOutput.Count;

                  #region CHART CHECKS AND ADD   
                  // BeginInit and EndInit bracket the whole update, and the series is added to the
                  // chart before its points are filled.
                  chartRH.BeginInit();
                  lss.Points.Clear();
                  lss.MarkerVisible = false;
                  lss.ArgumentScaleType = DevExpress.Xpf.Charts.ScaleType.DateTime;
                  chartRH.Diagram.Series.Add(lss);
                  #endregion

                  // Every line of lstFinalOutput gives one point, in list order.
                  for (int i = 0; i < countOfData; i++)
                  {
                      sliced = lstFinalOutput[i].Split(',');

                      #region MERGE DATE AND TIME  
                      // The point argument is the date and time joined as text with " : " between
                      // them, each reparsed from the stored fields and formatted in the current
                      // culture.
                      theDateTime = String.Concat(
                                Convert.ToDateTime(sliced[1]).ToShortDateString(),
                                 " : ",
                                 Convert.ToDateTime(sliced[2]).ToShortTimeString()
                                 );
                      #endregion

                      #region Select all
                      // Index 3 is temperature, 4 dew point, 5 wet bulb, 6 mix ratio and 7 RH; any
                      // other index leaves chartable at its last value, 0 for the first point.
                      switch (measurementIndex)
                      {
                          case 3:
                              chartable = Convert.ToDouble(sliced[3]);
                              break;

                          case 4:
                              chartable = Convert.ToDouble(sliced[4]);
                              break;

                          case 5:
                              chartable = Convert.ToDouble(sliced[5]);
                              break;

                          case 6:
                              chartable = Convert.ToDouble(sliced[6]);
                              break;

                          case 7:
                              chartable = Convert.ToDouble(sliced[7]);
                              break;
                      }
                      #endregion


                      #region ADD X/Y SERIES
                      lss.Points.Add(new SeriesPoint(theDateTime, chartable));
                      #endregion
                  }


                  #region CLOSE IT
                  chartRH.EndInit();
                  // The chart is complete once EndInit returns, and the status change is queued
                  // behind it.
                  updateStatusBar(false, null, null, "Chart completed....");
                  #endregion

              }));
        }
        #endregion

        #region PRINTING
        /// <summary>
        /// Printing is refused while the grid is empty, even if the chart has series.
        /// </summary>
        private void PrintChartControl(ChartControl chartControl, bool withPreview = true)
        {
            if (dgData.Items.Count < 1)
            {
                return;
            }

            try
            {
                updateStatusBar(true);
                // The report detail is a template with one ImageEdit bound to the detail's
                // Content, which CreateDetail fills with a bitmap of the chart.
                FrameworkElementFactory image = new FrameworkElementFactory(typeof(ImageEdit));
                image.SetBinding(ImageEdit.SourceProperty, new System.Windows.Data.Binding("Content"));

                DataTemplate template = new DataTemplate();
                template.VisualTree = image;

                SimpleLink link = new SimpleLink();
                link.DetailCount = 1;
                link.DetailTemplate = template;

                // The chart is painted through a VisualBrush into a DrawingVisual at its current
                // on-screen size, then rendered at 96 dpi into a bitmap that becomes the detail
                // data.
                link.CreateDetail += (sl_s, sl_e) =>
                {
                    DrawingVisual visual = new DrawingVisual();
                    DrawingContext context = visual.RenderOpen();

                    context.DrawRectangle(new VisualBrush(chartControl), null,
                        new Rect(0, 0, chartControl.ActualWidth, chartControl.ActualHeight));
                    context.Close();


                    RenderTargetBitmap bmp = new RenderTargetBitmap((int)(chartControl.ActualWidth),
                            (int)(chartControl.ActualHeight), 96, 96, PixelFormats.Pbgra32);

                    bmp.Render(visual);


                    sl_e.Data = bmp;
                    return;
                };

                // The page is set to landscape before the document is built, and
                // CreateDocument(true) builds it before the preview or the print starts.
                link.Landscape = true;
                link.CreateDocument(true);

                updateStatusBar(false);

                if (withPreview)
                {
                    link.ShowPrintPreviewDialog(this);
                }
                else
                {
                    link.Print();
                }

                return;
            }


            catch (Exception ex)
            {
                MessageBox.Show("Error printing\n" + ex.Message,
                    "PRINTING:",
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand);

                updateStatusBar(false);
            }

        }
        #endregion

        #region SERIALPORT_EVENT HANDLER
        /// <summary>
        /// Runs on a serial thread, and the whole read loop is marshalled to the UI thread; the
        /// serial thread waits until it finishes.
        /// </summary>
        void port_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Input,
              new Action(() =>
              {
                  try
                  {
                      // Several lines can arrive in one event, so lines are read for as long as the
                      // port holds data.
                      while (((SerialPort)sender).BytesToRead > 0)
                      {
                          isCompleted = false;
                          tkRHData = null;
                          read_line_data = String.Empty;
                          read_line_data_length = 0;

                          // Releases any window drag while the first kept line is the latest one
                          // counted.
                          if (iRow == 1)
                          {
                              ReleaseMouseCapture();
                              inDrag = false;
                          }

                          SerialPort mp = (SerialPort)sender;
                          // ReadLine waits for a full line, so a partly received line holds the UI
                          // thread until the rest of it arrives.
                          read_line_data = mp.ReadLine().Trim();
                          read_line_data_length = read_line_data.Length;
                          tkRHData = read_line_data.Split(',');

                          // A line is kept only if it has exactly six comma fields, is longer than
                          // 10 characters, has a 10-character first field, and its RH field is not
                          // "--".
                          if (tkRHData.Count() == 6 && read_line_data_length > 10 &&
                              tkRHData[0].Length == 10 && !tkRHData[4].Equals("--"))
                          {
                              updateStatusBar(true, "Receiving: " + (iRow + 1).ToString("#,0"), null, "Collecting data....");
                              // Date and time are reparsed and stored in the current culture's
                              // short date and short time formats; ",,," appends three empty slots
                              // for the values computed later.
                              theInfo.Add(Convert.ToDateTime(tkRHData[0]).ToString("d") + "," +
                                  Convert.ToDateTime(tkRHData[1]).ToString("t") + "," +
                                  tkRHData[2] + "," + tkRHData[3] + "," + tkRHData[4] + "," +
                                  tkRHData[5] + ",,,");
                              // isCompleted is set true only by a kept line, while a rejected line
                              // leaves it false until the next tick.
                              isCompleted = true;
                              iRow++;
                          }
                      }
                  }
                  catch (System.IO.IOException)
                  {
                      
                  }

                  catch (Exception)
                  {
                  }
              }));
        }
        #endregion
        #region TIMER
        /// <summary>
        /// Runs on a thread-pool thread, so SerialPortClose runs there too, and only its grid and
        /// file work moves to the UI thread.
        /// </summary>
        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            // The port is closed only when a whole timer interval passes without a kept line: each
            // received line sets tkRHData and the length, and the timer clears them and sets
            // isCompleted back to true at the end of each tick. A line that is read but rejected
            // also sets tkRHData, so it also holds the port open for another tick.
            if (read_line_data_length == 0 && tkRHData == null && isCompleted)
            {
                // The timer is stopped before closing so that no further tick tries to close the
                // port again, and DiscardInBuffer drops any bytes left unread.
                aTimer.Enabled = false;
                sp.DiscardInBuffer();
                SerialPortClose(sp);
            }

            // This runs after the check, so the first tick after a kept line only clears the
            // fields and re-arms the flag. The port closes on a later tick, which means quiet time
            // is detected after one to two intervals of 5700 ms.
            tkRHData = null;
            read_line_data_length = 0;
            isCompleted = true;
        }
        #endregion
        #region BUTTONS, CHECKBOXES, AND/OR OTHERS WITH EVENTS
        //DOWNLOAD DATA
        private void imgDownloadData_MouseDown(object sender, MouseButtonEventArgs e)
        {

            // Nothing happens while the use-existing box is checked, because the data then comes
            // from a file.
            if (chkUseExisting.IsChecked == false)
            {
                // Resetting the drag state and marking the event handled keeps the click on the
                // download image from moving the window.
                ReleaseMouseCapture();
                inDrag = false;
                e.Handled = true;

                // The placeholder item contains "SELECT", and real port names do not.
                if (cmbPorts.SelectedItem.ToString().Contains("SELECT"))
                {
                    MessageBox.Show("Please select a COM port first.",
                        "Select COM Port:",
                        MessageBoxButton.OK,
                        MessageBoxImage.Asterisk);

                    return;
                }

                // The grid is cleared before a new download, and writeDataToGrid fills it again
                // once the port closes.
                dgData.Items.Clear();
                updateStatusBar(true, "-----", "-----", "Opening port....");
                SerialPortOpen();
            }
        }

        //USE EXISTING/NEW DATA
        private void chkUseExisting_Click(object sender, RoutedEventArgs e)
        {
            // Clicking the box also resets any window drag, as the image handlers do.
            ReleaseMouseCapture();
            inDrag = false;
            e.Handled = true;

            String line = string.Empty;
            string[] tkLine = null;
             int iRow = 0;
            
                // When checked, downloading is disabled and a txt or csv file saved earlier can be
                // picked; the filter does not offer xml files.
                if (chkUseExisting.IsChecked == true)
                {
                    imgDownloadData.IsEnabled = false;
                    OpenFileDialog dialog = new OpenFileDialog();

                    dialog.Filter = "Text Files|*.txt;*.csv;";
                    dialog.InitialDirectory = path_my_docs;
                    Nullable<bool> shown = dialog.ShowDialog();

                    try
                    {
                        // A cancelled dialog changes nothing, and downloading stays disabled while
                        // the box remains checked.
                        if (shown == true)
                        {
                            lblCountFinish.Content = " ---- ";
                            dgData.Items.Clear();
                            lstFinalOutput = new List<string>(49300);
                            updateStatusBar(true, null, null, "Parsing selected file...");

                            // Reading and grid filling run in one Invoke on the UI thread, so the
                            // status updates queued inside it take effect after it returns.
                            Application.Current.Dispatcher.Invoke(DispatcherPriority.Input,
                             new Action(() =>
                             {

                                 using (StreamReader sr = File.OpenText(dialog.FileName))
                                 {
                                     // The first line is treated as the header and skipped; every
                                     // later line must have the eight fields that saveToFile
                                     // writes for txt and csv.
                                     while ((line = sr.ReadLine()) != null)
                                     {
                                         tkLine = line.Split(',');

                                         if (iRow > 0)
                                         {
                                             // Date and time are reparsed and rewritten in the
                                             // current culture's short formats, and the remaining
                                             // five fields are copied as text.
                                             lstFinalOutput.Add((iRow + 1) + "," +
                                                 Convert.ToDateTime(tkLine[1]).ToString("d") + "," +
                                                 Convert.ToDateTime(tkLine[2]).ToString("t") + "," +
                                                 tkLine[3] + "," + tkLine[4] + "," +
                                                 tkLine[5] + "," + tkLine[6] + "," + tkLine[7]);
                                         }

                                         iRow++;
                                     }

                                     // TrimExcess frees the unused part of the 49300-line capacity
                                     // once the whole file is read.
                                     lstFinalOutput.TrimExcess();
                                     tkLine = null;

                                     for (int i = 0; i < lstFinalOutput.Count(); i++)
                                     {
                                         updateStatusBar(true, "Processing: " + (i + 1).ToString("#,0"));
                                         tkLine = lstFinalOutput[i].Split(',');

                                         // Grid cells take the stored text as it is, so loaded
                                         // temperatures show without the unit suffix that a
                                         // download adds.
                                         dgData.Items.Add(new RHColumnNames()
                                         {
                                             dGRowNum = (i + 1).ToString(),
                                             dGDate = tkLine[1],
                                             dGTime = tkLine[2],
                                             dGTemp = tkLine[3],
                                             dGDpoint = tkLine[4],
                                             dGWetBulb = tkLine[5],
                                             dGMixRat = tkLine[6],
                                             dGRh = tkLine[7]
                                         });
                                     }
                                 }
                             }));

                            dialog = null;
                            updateStatusBar(false, null, null, "File loaded...");
                        }
                    }

                    catch (Exception ex)
                    {
                        // Any parse or read failure leaves no data loaded, so charts stay empty,
                        // and it re-enables the download image.
                        dialog = null;
                        lstFinalOutput = null;
                        tkLine = null;
                        imgDownloadData.IsEnabled = true;
                        updateStatusBar(false, null, null, "Error reading/loading...");

                        MessageBox.Show
                        ("An error occurred reading or opening the file." + "\n" + ex.Message,
                        "ERROR:",
                        MessageBoxButton.OK,
                        MessageBoxImage.Hand);
                    }
                }
                else
                {
                    // Unchecking the box only re-enables downloading; any data loaded from a file
                    // stays in the grid and in lstFinalOutput.
                    imgDownloadData.IsEnabled = true;
                }

                return;
                
        }



        //WINDOW_CLOSING EVENT
        private void ExChartParent_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing the port here also processes and saves any lines collected so far, since
            // SerialPortClose calls writeDataToGrid.
            if (sp != null && sp.IsOpen)
            {
                SerialPortClose(sp);
            }
        }

        //REFRESH COM PORTS
        private void imgButtonRefresh_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Rebuilds the list and selects index 0 again, so any port picked earlier has to be
            // picked again.
            refreshCOMPorts();
        }

        //WINDOW CONTROLS
        #region MINIMIZE / MAXIMIZE / RESTORE / CLOSE FORMS
        private void imgMaximize_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Maximize hides its own button and shows restore, and imgRestore_MouseDown reverses
            // both.
            this.WindowState = WindowState.Maximized;
            imgMaximize.Visibility = Visibility.Hidden;
            imgRestore.Visibility = Visibility.Visible;
        }

        
        private void imgClose_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Shuts down the whole application rather than closing only this window.
            Application.Current.Shutdown();
        }


        //YEAH- I THOUGHT WINDOW CAN BE DRAGGED WITHOUT A NAVY TOOLBAR....SO THIS IS FOR IT 
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Lets the window be dragged from any point: the screen position of the press becomes
            // the anchor, and capturing the mouse keeps move events arriving when the pointer
            // leaves the window.
            try
            {
                anchorPoint = PointToScreen(e.GetPosition(null));
                inDrag = true;
                CaptureMouse();
                e.Handled = true;
            }
            catch (Exception)
            {
                ReleaseMouseCapture();
                inDrag = false;
            }
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            try
            {
                if (inDrag)
                {
                    // The window moves by the distance the pointer moved since the last event.
                    // From anchor (100,100) to (110,95), Left grows by 10 and Top shrinks by 5,
                    // and the new point becomes the anchor.
                    Point currentPoint = PointToScreen(e.GetPosition(null));
                    this.Left = this.Left + currentPoint.X - anchorPoint.X;
                    this.Top = this.Top + currentPoint.Y - anchorPoint.Y;
                    anchorPoint = currentPoint;
                }
            }
            catch (Exception)
            {
                ReleaseMouseCapture();
                inDrag = false;
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            try
            {
                // The capture is released only when a drag is in progress, so other left-button
                // releases pass through untouched.
                if (inDrag)
                {
                    ReleaseMouseCapture();
                    inDrag = false;
                    e.Handled = true;
                }
            }
            catch (Exception)
            {
                ReleaseMouseCapture();
                inDrag = false;
            }
        }
        #endregion
        #region TOOLTIPS MOUSE EVENTS
        /// <summary>
        /// The hover handlers set a global hand cursor, and each leave handler sets it back to
        /// null, which also clears any wait cursor set by updateStatusBar.
        /// </summary>
        private void imgPrint_MouseEnter(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Hand;
        }

        private void imgPrint_MouseLeave(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Opens the print preview with the chart; PrintChartControl does nothing while the grid
        /// has no rows.
        /// </summary>
        private void imgPrint_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ReleaseMouseCapture();
            inDrag = false;
            e.Handled = true;
            PrintChartControl(chartRH, true);
        }

        private void imgButtonRefresh_MouseEnter(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Hand;
        }


        private void imgButtonRefresh_MouseLeave(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = null;
        }

        private void imgDownloadData_MouseEnter(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Hand;
        }

        private void imgDownloadData_MouseLeave(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Same as the close image: the application shuts down.
        /// </summary>
        private void imgExit_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Application.Current.Shutdown();
        }

        private void imgExit_MouseEnter(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Hand;
        }

        private void imgExit_MouseLEave(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = null;
        }

        private void imgMinimize_MouseEnter(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Hand;
        }

        private void imgMinimize_MouseLeave(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Minimizes without changing which of maximize and restore is shown.
        /// </summary>
        private void imgMinimize_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void imgClose_MouseEnter(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Hand;
        }

        private void imgClose_MouseLeave(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = null;
        }

        private void imgMaximize_MouseEnter(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Hand;
        }

        private void imgMaximize_MouseLeave(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = null;
        }

        private void imgRestore_MouseEnter(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Hand;
        }

        private void imgRestore_MouseLeave(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Returns to normal size and swaps the maximize and restore images back.
        /// </summary>
        private void imgRestore_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.WindowState = WindowState.Normal;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            imgMaximize.Visibility = Visibility.Visible;
            imgRestore.Visibility = Visibility.Hidden;
        }

        private void imgClearChart_MouseEnter(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Hand;
        }

        private void imgClearChart_MouseLeave(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = null;
        }
        #endregion

        //SELECTION CHANGE FOR TAB CHECKS
        private void tabParent_SelectionChanged(object sender,
            SelectionChangedEventArgs e)
        {
            // Thickness is a struct, so the copy is changed and then assigned back to Margin;
            // changing bgMainTemplate.Margin.Top directly would not compile.
            Thickness bgMainTemplateMargin = bgMainTemplate.Margin;

            // The chart tab shows chart options, hides the port and download controls, enables the
            // print menu, and shrinks and raises the background.
            if (this.tabChart.IsSelected)
            {
                grpChartOptions.Visibility = Visibility.Visible;
                grpExportOptions.Visibility = Visibility.Hidden;
                imgDownloadData.Visibility = Visibility.Hidden;
                cmbPorts.Visibility = Visibility.Hidden;
                imgButtonRefresh.Visibility = Visibility.Hidden;
                imgClearChart.Visibility = Visibility.Visible;
                chkUseExisting.Visibility = Visibility.Hidden;
                mnuPrint.IsEnabled = true;
                bgMainTemplate.Height = 175;
                bgMainTemplateMargin.Top = -140;
                bgMainTemplate.Margin = bgMainTemplateMargin;
            }
            else
            {
                grpChartOptions.Visibility = Visibility.Hidden;
                grpExportOptions.Visibility = Visibility.Visible;

                // On the data tab the download image comes back only when no file is in use.
                if (chkUseExisting.IsChecked == false)
                {
                    imgDownloadData.Visibility = Visibility.Visible;
                }

                cmbPorts.Visibility = Visibility.Visible;
                imgButtonRefresh.Visibility = Visibility.Visible;
                imgClearChart.Visibility = Visibility.Hidden;
                chkUseExisting.Visibility = Visibility.Visible;
                mnuPrint.IsEnabled = false;
                bgMainTemplate.Height = 200;
                bgMainTemplateMargin.Top = -15;
                bgMainTemplate.Margin = bgMainTemplateMargin;
            }
        }
        #endregion
        #region CHART ITEM DISPLAY EVENTS
        /// <summary>
        /// The five chart handlers share one pattern, and this one plots field 7, RH.
        /// </summary>
        private void chkHumidity_Click(object sender, RoutedEventArgs e)
        {


            Application.Current.Dispatcher.Invoke(DispatcherPriority.Input,
            new Action(() =>
            {
                #region LOAD HUMIDITY CHART
                // Each check creates a new series; the Y-axis setup runs only when the chart holds
                // no series yet.
                if (chkHumidity.IsChecked == true)
                {
                    chartIDIndex++;
                    updateStatusBar(true, null, null, "Building Humidity chart...");
                    lineSeries = new LineSeries2D();

                    if (chartRH.Diagram.Series.Count == 0)
                    {
                        xyds = new XYDiagram2D();
                        xyds.AxisY = new AxisY2D();
                        xyds.AxisY.Range = new AxisRange();
                        xyds.AxisY.Range.MinValue = -20;
                        xyds.AxisY.Range.MaxValue = 140;
                        xyds.Series.Add(lineSeries);
                    }

                    // The index is read before generateSelectedChart adds the series, so it equals
                    // the position the new series takes.
                    idHumid = chartRH.Diagram.Series.Count();
                    lineSeries.DisplayName = "Humidity";
                    generateSelectedChart(lineSeries, "Humidity", 7);
                }
                #endregion
                #region REMOVE HUMIDITY CHART
                else
                {
                    // Unchecking clears the points and the name but leaves the series in the
                    // collection, so the stored indices of later series stay valid; checking again
                    // appends a new series at the end.
                    chartRH.BeginInit();
                    chartRH.Diagram.Series[idHumid].Points.BeginInit();
                    chartRH.Diagram.Series[idHumid].DisplayName = null;
                    chartRH.Diagram.Series[idHumid].Points.Clear();
                    chartRH.Diagram.Series[idHumid].Points.EndInit();
                    chartRH.EndInit();
                    chartIDIndex--;
                }
                #endregion

            }));
        }

        /// <summary>
        /// Same pattern as chkHumidity_Click, plotting field 6, the mix ratio.
        /// </summary>
        private void chkMixRatio_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Input,
            new Action(() =>
            {
                #region LOAD MIXED RATIO CHART
                if (chkMixRatio.IsChecked == true)
                {
                    chartIDIndex++;
                    updateStatusBar(true, null, null, "Building Mixed ratio chart...");
                    lineSeries = new LineSeries2D();
    

                    if (chartRH.Diagram.Series.Count == 0)
                    {
                        xyds = new XYDiagram2D();
                        xyds.AxisY = new AxisY2D();
                        xyds.AxisY.Range = new AxisRange();
                        xyds.AxisY.Range.MinValue = -20;
                        xyds.AxisY.Range.MaxValue = 140;
                        xyds.Series.Add(lineSeries);
                    }

                    idMixedRat = chartRH.Diagram.Series.Count();
                    // mixRatioUnit and temperatureUnit are set only by a serial download. After a
                    // file load they keep the values from before, or are null.
                    lineSeries.DisplayName = "Mixed Ratio " + mixRatioUnit;
                    generateSelectedChart(lineSeries, "Mixed Ratio", 6);
                }
                #endregion
                #region REMOVE MIXED RATIO CHART
                else
                {
                    // Clears the series recorded in idMixedRat in place, as the humidity handler
                    // does.
                    chartRH.BeginInit();
                    chartRH.Diagram.Series[idMixedRat].Points.BeginInit();
                    chartRH.Diagram.Series[idMixedRat].DisplayName = null;
                    chartRH.Diagram.Series[idMixedRat].Points.Clear();
                    chartRH.Diagram.Series[idMixedRat].Points.EndInit();
                    chartRH.EndInit();
                    chartIDIndex--;
                }
                #endregion

            }));
        }

        /// <summary>
        /// Same pattern as chkHumidity_Click, plotting field 5, the wet bulb.
        /// </summary>
        private void chkWetBulb_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Input,
            new Action(() =>
            {
                #region LOAD WETBULB CHART
                if (chkWetBulb.IsChecked == true)
                {
                    chartIDIndex++; 
                    updateStatusBar(true, null, null, "Building Wet bulb chart...");
                    lineSeries = new LineSeries2D();

                    

                    if (chartRH.Diagram.Series.Count == 0)
                    {
                        xyds = new XYDiagram2D();
                        xyds.AxisY = new AxisY2D();
                        xyds.AxisY.Range = new AxisRange();
                        xyds.AxisY.Range.MinValue = -20;
                        xyds.AxisY.Range.MaxValue = 140;
                        xyds.Series.Add(lineSeries);
                    }

                    idWetBulb = chartRH.Diagram.Series.Count();
                    // The name takes temperatureUnit, which only a serial download sets, as the
                    // mixed-ratio handler notes.
                    lineSeries.DisplayName = "Wet Bulb " + temperatureUnit;
                    generateSelectedChart(lineSeries, "Wet Bulb", 5);
                }
                #endregion
                #region REMOVE WET BULB CHART
                else
                {
                    chartRH.BeginInit();
                    chartRH.Diagram.Series[idWetBulb].Points.BeginInit();
                    chartRH.Diagram.Series[idWetBulb].DisplayName = null;
                    chartRH.Diagram.Series[idWetBulb].Points.Clear();
                    chartRH.Diagram.Series[idWetBulb].Points.EndInit();
                    chartRH.EndInit();
                    chartIDIndex--; 
                }
                #endregion
            }));
        }

        /// <summary>
        /// Same pattern as chkHumidity_Click, plotting field 4, the dew point.
        /// </summary>
        private void chkDewPoint_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Input,
            new Action(() =>
            {
                #region LOAD DEWPOINT CHART
                if (chkDewPoint.IsChecked == true)
                {
                    chartIDIndex++; 
                    updateStatusBar(true, null, null, "Building Dew point chart...");
                    lineSeries = new LineSeries2D(); 
   

                    if (chartRH.Diagram.Series.Count == 0)
                    {
                        xyds = new XYDiagram2D();
                        xyds.AxisY = new AxisY2D();
                        xyds.AxisY.Range = new AxisRange();
                        xyds.AxisY.Range.MinValue = -20;
                        xyds.AxisY.Range.MaxValue = 140;
                        xyds.Series.Add(lineSeries);
                    }

                    idDewPoint = chartRH.Diagram.Series.Count();
                    lineSeries.DisplayName = "Dew Point " + temperatureUnit;
                    generateSelectedChart(lineSeries, "Dew Point", 4);

                }
                #endregion
                #region REMOVE DEWPOINT CHART
                else
                {
                    chartRH.BeginInit();
                    chartRH.Diagram.Series[idDewPoint].Points.BeginInit();
                    chartRH.Diagram.Series[idDewPoint].DisplayName = null;
                    chartRH.Diagram.Series[idDewPoint].Points.Clear();
                    chartRH.Diagram.Series[idDewPoint].Points.EndInit();
                    chartRH.EndInit();
                    chartIDIndex--; 
                }
                #endregion
            }));
        }

        /// <summary>
        /// Same pattern as chkHumidity_Click, plotting field 3, the temperature.
        /// </summary>
        private void chkTemperature_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Input,
            new Action(() =>
            {
                #region LOAD TEMPERAURE CHART
                if (chkTemperature.IsChecked == true)
                {
                    
                    chartIDIndex++;
                    updateStatusBar(true, null, null, "Building Temp chart...");
                    lineSeries = new LineSeries2D();
               
                    if (chartRH.Diagram.Series.Count == 0)
                    {
                        xyds = new XYDiagram2D();
                        xyds.AxisY = new AxisY2D();
                        xyds.AxisY.Range = new AxisRange();
                        xyds.AxisY.Range.MinValue = -20;
                        xyds.AxisY.Range.MaxValue = 140;
                        xyds.Series.Add(lineSeries);
                    }

                    idTempPoint = chartRH.Diagram.Series.Count();
                    lineSeries.DisplayName = "Temperature " + temperatureUnit;
                    generateSelectedChart(lineSeries, "Temperature", 3);
                }
                #endregion
                #region REMOVE TEMPERATURE CHART
                else
                {
                    chartRH.BeginInit();
                    chartRH.Diagram.Series[idTempPoint].Points.BeginInit();
                    chartRH.Diagram.Series[idTempPoint].DisplayName = null;
                    chartRH.Diagram.Series[idTempPoint].Points.Clear();
                    chartRH.Diagram.Series[idTempPoint].Points.EndInit();
                    chartRH.EndInit();
                    chartIDIndex--; 
                }
                #endregion
            }));
        }


        private void imgClearChart_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Runs at Send priority, the highest, so the chart is cleared before other queued
            // work.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Send,
            new Action(() =>
            {
                try
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    ReleaseMouseCapture();
                    inDrag = false;
                    e.Handled = true;
                    chartIDIndex = -1;
                    // Every series is removed, so any index recorded for a measurement no longer
                    // matches until it is checked again.
                    chartRH.Diagram.Series.Clear();

                    // Setting IsChecked in code does not raise Click, so the removal branches of
                    // the check-box handlers do not run for these changes.
                    chkDewPoint.IsChecked = false;
                    chkHumidity.IsChecked = false;
                    chkMixRatio.IsChecked = false;
                    chkWetBulb.IsChecked = false;
                    chkTemperature.IsChecked = false;
                    Mouse.OverrideCursor = null;
                }
                catch (Exception)
                { Mouse.OverrideCursor = null; }
            })); 
        }
        #endregion
        #region MENU OPTIONS

        private void mnuExit_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }

        private void mnuOpenFileLocation_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                 // The folder is created first so Explorer always has a folder to open.
                 if (!Directory.Exists(path_my_docs))
                 {
                     Directory.CreateDirectory(path_my_docs);
                 }

                System.Diagnostics.Process.Start("explorer.exe", path_my_docs);
            }

            catch (Exception ex)
            {
                MessageBox.Show
                (
                "An error occurred with current browser." + "\n" + ex.Message,
                "Error:",
                MessageBoxButton.OK,
                MessageBoxImage.Hand
                );
            }
        }


        private void mnuOpenWebsite_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens the constant's address through the shell's default handler, and any
                // failure is ignored.
                System.Diagnostics.Process.Start(PELRARIA_URL);
            }
            catch (Exception) { }
        }

        private void mnuAbout_Click(object sender, RoutedEventArgs e)
        {
            // The assembly full name has the version after its first '=' and before the next ',';
            // splitting on those picks out the version text.
            string aboutVersion =
                Assembly.GetExecutingAssembly().FullName.Split(new char[] { '=' })[1].Split(new char[] { ',' })[0];
            // Only the first five characters of the version are shown, which for single-digit
            // parts is major.minor.build.
            MessageBox.Show("RH520 Version:  " + aboutVersion.Substring(0, 5),
                 "ExChart Version:",
                 MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        /// <summary>
        /// Same as the print image: resets the drag and opens the print preview.
        /// </summary>
        private void OnClick_mnuPrint(object sender, RoutedEventArgs e)
        {
            ReleaseMouseCapture();
            inDrag = false;
            e.Handled = true;
            PrintChartControl(chartRH, true);
        }

        private void mnuHelpDocs_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The help folder is looked up next to the executable, not in the documents folder
                // used for data.
                System.Diagnostics.Process.Start("explorer.exe",
                        path_my_exe + "\\Docs");
            }

            catch (Exception ex)
            {
                MessageBox.Show
                (
                "An error occurred with current browser." + "\n" + ex.Message,
                "Error:",
                MessageBoxButton.OK,
                MessageBoxImage.Hand
                );
            }
        }
        #endregion
    }
}
