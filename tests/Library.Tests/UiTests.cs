/*
 * Tests windows and controls in a shown state. Field reads private instance fields by reflection
 * to check the progress bar, labels and buttons. The About box test starts this test assembly
 * again as a child process, where Main opens the form, clicks the hidden area and drives the game
 * with a polling timer, and the exit code reports the result.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Velteto.BodeAnalyzer.BodeLibrary.SplashScreen;
using Velteto.BodeAnalyzer.Forms;
using Velteto.BodeAnalyzer.UI;
using Xunit;

namespace Library.Tests
{
    /// <summary> Windows under Xvfb: splash screen, About box and its hidden game. </summary>
    public class UiTests
    {
        /// <summary>
        /// GetField gives back null for an unknown name, so a wrong name ends in a
        /// NullReferenceException here.
        /// </summary>
        static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        [Fact]
        public void SplashShowsVersionAndProgress()
        {
            SplashScreen.ShowSplashScreen("4.00a", false, true);
            var watch = Stopwatch.StartNew();
            // Polls every 50 ms until the splash form exists and has a handle, and gives up after
            // 10 s.
            while ((SplashScreen.SplashForm == null || !SplashScreen.SplashForm.IsHandleCreated) && watch.ElapsedMilliseconds < 10000)
                Thread.Sleep(50);
            SplashScreen splash = SplashScreen.SplashForm;
            // The range is 0..200; StepTo(50) followed by Increment(30) gives 80, which is a
            // fraction of 80/200 = 0.4.
            splash.Begin(0, 200);
            splash.SetText(SplashScreen.SplashCalibrationText);
            splash.StepTo(50);
            splash.Increment(30);
            PBar bar = Field<PBar>(splash, "progressBarInternalCalibration");
            Assert.Equal(80f, bar.Value);
            Assert.Equal(0.4f, bar.Fraction, 3);
            Assert.Equal("4.00a", Field<Label>(splash, "labelVersion").Text);
            Assert.Equal("Internal calibration in progress...", Field<Label>(splash, "labelStatusText").Text);
            SplashScreen.CloseForm();
            // closing right after a new start does not hang
            SplashScreen.ShowSplashScreen("4.00a", false, true);
            // CloseForm runs on a pool thread; a Wait that times out after 20 s returns false and
            // fails the test instead of blocking it.
            Assert.True(System.Threading.Tasks.Task.Run(() => SplashScreen.CloseForm()).Wait(20000));
        }

        [Fact]
        public void AdvancedLabelIndexSetBeforeLoad()
        {
            // The index is set before the control is ever shown, and the inner button must still
            // show the selected entry's text.
            var label = new Velteto.BodeAnalyzer.Controls.AdvancedLabel { TextAlign = ContentAlignment.MiddleRight, ButtonTextAlign = ContentAlignment.TopCenter };
            label.SelectionEntries.Add(new Velteto.BodeAnalyzer.Controls.MenueItem("On", Velteto.BodeAnalyzer.Controls.MenueItem.MenueEntryType.Button));
            label.SetIndex(0);
            Assert.Equal("On", Field<Button>(label, "button").Text);
        }

        [Fact]
        public void AboutBoxHiddenClickStartsTheGame()
        {
            // AboutFormNew reads the entry assembly, which the test host lacks: run it in a child
            // process of this exe (see Main).
            var exe = new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath; // not the shadow copy
            // The child is the current host executable, started with this assembly's path and the
            // "about" argument that Main checks for.
            var host = Process.GetCurrentProcess().MainModule.FileName;
            var info = new ProcessStartInfo(host, "\"" + exe + "\" about") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (var child = Process.Start(info))
            {
                // Standard error is read asynchronously while standard output is read to its end,
                // so neither pipe can fill up and block the child.
                var errors = child.StandardError.ReadToEndAsync();
                string output = child.StandardOutput.ReadToEnd() + errors.Result;
                Assert.True(child.WaitForExit(60000));
                // The failure message includes the child's output, including the line Main prints.
                Assert.True(child.ExitCode == 0, host + " " + child.ExitCode + " " + output);
            }
        }

        [STAThread]
        public static int Main(string[] args)
        {
            // Any other start exits with 2, which the parent test treats as a failure.
            if (args.Length == 0 || args[0] != "about")
                return 2;
            var about = new AboutFormNew();
            about.Show();
            Game.MainForm gameForm = null;
            bool moved = false, dropped = false, caught = false;
            Point start = Point.Empty;
            var watch = Stopwatch.StartNew();
            // Every 50 ms this timer moves through a fixed order of steps. It finds the game
            // window and presses Left, releases Left once the robot has moved, puts the robot
            // under the first DUT, and marks a catch once the score is above 0. It stops and
            // closes the game after a catch or after 30 s.
            var probe = new System.Windows.Forms.Timer { Interval = 50 };
            probe.Tick += (s, e) =>
            {
                if (gameForm == null)
                {
                    foreach (Form f in Application.OpenForms)
                        if (f is Game.MainForm && f.Visible && ((Game.MainForm)f).Game != null) gameForm = (Game.MainForm)f;
                    if (gameForm == null)
                        return;
                    start = gameForm.Game.Robot.Position;
                    // The key events are raised through the form's protected handlers by
                    // reflection, which needs no real keyboard.
                    Invoke(gameForm, "OnKeyDown", new KeyEventArgs(Keys.Left));
                }
                Game.Game game = gameForm.Game;
                if (!moved && game.Robot.Position.X < start.X)
                {
                    moved = true;
                    Invoke(gameForm, "OnKeyUp", new KeyEventArgs(Keys.Left));
                }
                if (moved && !dropped && game.DUTs.Count > 0)
                {
                    dropped = true;
                    // stand on the square where this DUT lands
                    game.Robot.Position = game.Floor[game.DUTs[0].ProductionLine].Location;
                }
                // Score above 0 is taken as the catch of the dropped DUT.
                if (dropped && game.Score > 0)
                    caught = true;
                if (caught || watch.ElapsedMilliseconds > 30000)
                {
                    probe.Stop();
                    if (gameForm != null) gameForm.Close();
                }
            };
            probe.Start();
            // click into the hidden area of the picture; ShowDialog returns when the game closes
            about.GetType().GetMethod("pictureBox1_MouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(about, new object[] { null, new MouseEventArgs(MouseButtons.Left, 1, 140, 72, 0) });
            // This step runs only after the hidden-area click returns.
            about.Close();
            Console.WriteLine("game window: {0}, robot moved: {1}, DUT fell: {2}, score counted: {3}", gameForm != null, moved, dropped, caught);
            // Exit code 0 only when all four steps happened; otherwise 1.
            return gameForm != null && moved && dropped && caught ? 0 : 1;
        }

        /// <summary>
        /// Calls a non-public instance method that takes one event argument, such as OnKeyDown.
        /// </summary>
        static void Invoke(object o, string method, EventArgs e)
        {
            o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, new object[] { e });
        }
    }
}
