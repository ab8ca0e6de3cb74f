using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Game
{
    /// <summary>
    /// The game window. It owns the key list and the timer that Game, Robot and DUT read, and
    /// repaints on every tick so Game.Paint draws the running game.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary> Tick length in ms. Game scales its spawn waits with it; at 10 ms a wait of
        /// one floor length equals the robot's travel time at its speed of 5 px per tick. </summary>
        private const int TICKINTERVAL = 10;

        /// <summary> keys held down, in the order pressed (Robot reads the last one) </summary>
        private List<Keys> pressedKeys = new List<Keys>();
        /// <summary> gameTimer </summary>
        private Timer gameTimer;
        /// <summary> game </summary>
        private Game game;

        public MainForm()
        {
            this.Text = "Catch the DUT";
            this.ClientSize = new Size(600, 600);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.KeyPreview = true;
            this.DoubleBuffered = true;
            this.BackColor = Color.White;
        }

        /// <summary> The running game, null before the window is shown. </summary>
        public Game Game
        {
            get { return game; }
        }

        /// <summary> Starts a new game at the given level (counted from 0). </summary>
        public void NewGame(int startLevel)
        {
            if (gameTimer != null)
            {
                gameTimer.Stop();
                gameTimer.Dispose();
            }
            pressedKeys.Clear();
            gameTimer = new Timer();
            gameTimer.Interval = TICKINTERVAL;
            gameTimer.Tick += new EventHandler(gameTimer_Tick);
            game = new Game(startLevel, pressedKeys, gameTimer, this.ClientRectangle);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            NewGame(0);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (gameTimer != null)
            {
                gameTimer.Stop();
                gameTimer.Dispose();
                gameTimer = null;
            }
            base.OnFormClosed(e);
        }

        private void gameTimer_Tick(object sender, EventArgs e)
        {
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (game != null)
            {
                game.Paint(e.Graphics);
                if (game.gameOver)
                {
                    e.Graphics.DrawString("Game over - Enter: new game, 1-9: start level, Esc: quit",
                        this.Font, Brushes.Red, 10, this.ClientSize.Height - 20);
                }
            }
        }

        /// <summary> The arrow keys steer the robot instead of moving the focus. </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Escape)
            {
                Close();
                return;
            }
            if (game != null && game.gameOver)
            {
                if (e.KeyCode == Keys.Enter)
                {
                    NewGame(0);
                }
                else if (e.KeyCode >= Keys.D1 && e.KeyCode <= Keys.D9)
                {
                    NewGame(e.KeyCode - Keys.D1);
                }
                return;
            }
            if (!pressedKeys.Contains(e.KeyCode))
            {
                pressedKeys.Add(e.KeyCode);
            }
            e.Handled = true;
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            pressedKeys.Remove(e.KeyCode);
        }

        protected override void OnDeactivate(EventArgs e)
        {
            // Key-up events are lost while another window has the focus.
            base.OnDeactivate(e);
            pressedKeys.Clear();
        }
    }
}
