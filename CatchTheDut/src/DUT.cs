/*
 * Models one item travelling along a production line. The constructor picks half-size sprites and
 * a start position from the line number. Move advances the item one step per game tick and,
 * through CatchBroken, tests it against that line's target rectangle in game.Floor and against the
 * robot. Paint draws the sprite chosen by DUTPicture. The catched and broken flags and the time
 * they were last set drive the break animation and the delay before the item removes itself from
 * game.DUTs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Media;
using Properties = CatchTheDut.Properties;


namespace Game
{
    /// <summary>
    /// Each instance reads its game's client size, floor rectangles, robot and production speed,
    /// and removes itself from game.DUTs, so any loop over that list must allow the current item to
    /// disappear.
    /// </summary>
    public class DUT
    {
        /// <summary>
        /// Moment Catched or Broken was last assigned; DUTPicture and Paint subtract it from
        /// DateTime.Now to time the break frames and the removal delay.
        /// </summary>
        private DateTime time;

        /// <summary> array of cells </summary>
        private Bitmap[] pictureCells = new Bitmap[5];

        /// <summary> catched </summary>
        private bool catched;
        /// <summary> broken </summary>
        private bool broken;

        /// <summary> broken images </summary>
        private Bitmap[,] brokenPics = new Bitmap[4, 8];

       
        /// <summary> game </summary>
        private Game game;
        /// <summary> position </summary>
        private Point position;

        /// <summary> productionLine </summary>
        private int productionLine;
        /// <summary> j </summary>
        private int j;

        int[] f0 = new int[235];
        /// <summary> startPoint0 </summary>
        private Point startPoint0 = new Point(-40, 47);

        int[] f1 = new int[235];
        /// <summary> startPoint1 </summary>
        private Point startPoint1 = new Point(650, 52);

        int[] f2 = new int[235];
        /// <summary> startPoint2 </summary>
        private Point startPoint2 = new Point(-40, 553);

        int[] f3 = new int[235];
        /// <summary> startPoint3 </summary>
        private Point startPoint3 = new Point(650, 556);

        private TimeSpan breakTime = new TimeSpan(0, 0, 0);

        ///	<summary>
        ///	 DUT Constructor.
        ///	</summary>
        ///		<param name="productionLine"> number of productionLine </param>
        ///	<param name="game">A parameter of type Game</param>
        public DUT(int productionLine, Game game)
        {
            //fotos instellen
            this.game = game;
            // productionLine is expected to be 0 to 4; any other value leaves position at (0, 0)
            // and makes DUTPicture fall back to pictureCells[0].
            this.productionLine = productionLine;

            // These direct field writes do not stamp time; later changes go through the Catched
            // and Broken properties so the timers start.
            catched = false;
            broken = false;

            pictureCells[0] = new Bitmap(Properties.Resources.testfoto, new Size(Properties.Resources.testfoto.Width / 2,
                Properties.Resources.testfoto.Height / 2));
            pictureCells[1] = new Bitmap(Properties.Resources.DUT_leftfront_rightbehind, new Size(Properties.Resources.DUT_leftfront_rightbehind.Width / 2,
                Properties.Resources.DUT_leftfront_rightbehind.Height / 2));
            pictureCells[2] = new Bitmap(Properties.Resources.DUT_leftfront_rightbehind, new Size(Properties.Resources.DUT_leftfront_rightbehind.Width / 2,
               Properties.Resources.DUT_leftfront_rightbehind.Height / 2));
            pictureCells[3] = new Bitmap(Properties.Resources.DUT_rightfront_leftbehind, new Size(Properties.Resources.DUT_rightfront_leftbehind.Width / 2,
                Properties.Resources.DUT_rightfront_leftbehind.Height / 2));
                   

            brokenPics[0, 0] = Properties.Resources.DUT_breakleftbehind1;
            brokenPics[0, 1] = Properties.Resources.DUT_breakleftbehind2;
            brokenPics[0, 2] = Properties.Resources.DUT_breakleftbehind3;
            brokenPics[0, 3] = Properties.Resources.DUT_breakleftbehind4;
            brokenPics[0, 4] = Properties.Resources.DUT_breakleftbehind5;


            brokenPics[1, 0] = Properties.Resources.DUT_breakrightbehind1;
            brokenPics[1, 1] = Properties.Resources.DUT_breakrightbehind2;
            brokenPics[1, 2] = Properties.Resources.DUT_breakrightbehind3;
            brokenPics[1, 3] = Properties.Resources.DUT_breakrightbehind4;
            brokenPics[1, 4] = Properties.Resources.DUT_breakrightbehind5;

            
            brokenPics[2, 0] = Properties.Resources.DUT_breakleftfront;
            brokenPics[3, 0] = Properties.Resources.DUT_breakrightfront;
                       
            //positie bepalen
            switch (productionLine)
            {
                    case 0:
                    position = new Point((-20),
                        70 - (pictureCells[0].Height / 2));
                    break;

                case 1:
                    // The right edge sits 30 px past the client width: a width of 600 and a sprite
                    // 50 wide give x = 580.
                    position = new Point((game.ClientRectangle.Width) + 30 - pictureCells[1].Width,
                        70 - (pictureCells[0].Height / 2));
                    break;

                case 2:
                    // Lower lines start 80 px above the client bottom, centred on the sprite
                    // height.
                    position = new Point((-20),
                        (game.ClientRectangle.Height) - 80 - (pictureCells[2].Height / 2));
                    break;

                case 3:
                    position = new Point((game.ClientRectangle.Width) + 30 - pictureCells[1].Width,
                        (game.ClientRectangle.Height) - 80 - (pictureCells[2].Height / 2));
                    break;

                case 4:
                  position = new Point((game.ClientRectangle.Right) - 170, 320);
                  break;
            }
        }

       ///<summary>
       /// DUTPicture
       ///</summary>
       ///<returns>
       ///A Bitmap value...
       ///</returns>
        private Bitmap DUTPicture()
        {
                TimeSpan verschil;

                if (broken == false && catched == false)
                {
                    switch (productionLine)
                    {
                        case 0:
                            return pictureCells[0];

                        case 1:
                            return pictureCells[1];

                        case 2:
                            return pictureCells[2];

                        case 3:
                            return pictureCells[3];
                    }
                }
                else if (broken == true && catched == false)
                {
                    // Milliseconds is only the millisecond component, 0 to 999, of the elapsed
                    // span.
                    verschil = DateTime.Now.Subtract(time);
                    switch (productionLine)
                    {
                        case 0:
                            // A new frame comes every 50 ms. At 120 ms the tests > 250, > 200 and
                            // > 150 fail and > 100 passes, giving frame 1. At 50 ms or less no
                            // test passes, and the break leads to pictureCells[0].
                            if (verschil.Milliseconds > 250)
                            {
                                return brokenPics[0, 4];
                            }
                            else if (verschil.Milliseconds > 200)
                            {
                                return brokenPics[0, 3];
                            }
                            else if (verschil.Milliseconds > 150)
                            {
                                return brokenPics[0, 2];
                            }
                            else if (verschil.Milliseconds > 100)
                            {
                                return brokenPics[0, 1];
                            }
                            else if (verschil.Milliseconds > 50)
                            {
                                return brokenPics[0, 0];
                            }
                            break;

                        case 1:
                            if (verschil.Milliseconds > 250)
                            {
                                return brokenPics[1, 4];
                            }
                            else if (verschil.Milliseconds > 200)
                            {
                                return brokenPics[1, 3];
                            }
                            else if (verschil.Milliseconds > 150)
                            {
                                return brokenPics[1, 2];
                            }
                            else if (verschil.Milliseconds > 100)
                            {
                                return brokenPics[1, 1];
                            }
                            else if (verschil.Milliseconds > 50)
                            {
                                return brokenPics[1, 0];
                            }
                            break;

                        case 2:
                            return brokenPics[2, 0];

                        case 3:
                            return brokenPics[3, 0];
                    }
                }
                else if (catched == true && broken == false)
                {
                    // A caught DUT keeps its normal sprite until Paint removes it.
                    switch (productionLine)
                    {
                        case 0:
                            return pictureCells[0];

                        case 1:
                            return pictureCells[1];

                        case 2:
                            return pictureCells[2];

                        case 3:
                            return pictureCells[3];
                    }
                }
                return pictureCells[0];
            }

        /// <summary> Catch broken DUTs. </summary>
        /// <param name = "productionLine"> number of production line </param>
        /// <se also = "Game.Game"/>
        /// <se also = "Game.DUT"/>
        /// <se also = "Game.Robot"/>
        private void CatchBroken(int productionLine)
        {
            //collision detection
            if (Area.IntersectsWith(game.Floor[productionLine]))
            {
                // A catch needs the DUT and the robot to overlap the line's floor rectangle in the
                // same tick. Setting Catched through the property stamps time, and return skips
                // the break branch.
                if (game.Robot.Area.IntersectsWith(game.Floor[productionLine]))
                {
                    Catched = true;
                    game.GameScore("increment");

                    // A new SoundPlayer is created for each event; Play starts the sound without
                    // waiting for it to finish.
                    SoundPlayer soundPlayer = new SoundPlayer(Properties.Resources._catch);
                    soundPlayer.Play();
                    return;
                }
            }
            // Reached when the DUT touches its target without the robot there.
            if (Area.IntersectsWith(game.Floor[productionLine]))
            {
                SoundPlayer soundPlayer2 = new SoundPlayer(Properties.Resources._break);
                soundPlayer2.Play();

                // Move calls CatchBroken only while neither flag is set, so each DUT is scored
                // once, as either a catch or a break.
                Broken = true;
                game.GameScore("decrement");
            }
        }

        /// <summary> calculation movement </summary>
        public void Move()
        {
            // A caught DUT stays where it is; the assignment rebuilds the same point.
            if (catched == true)
            {
                position = new Point(position.X, position.Y);
            }
            else
            {
                if (broken == true)
                {
                    switch (productionLine)
                    {
                        case 0:
                            position = new Point((position.X) + 1, (position.Y) + 5);
                            break;

                        case 1:
                            position = new Point((position.X) - 1, (position.Y) + 5);
                            break;

                        case 2:
                            position = new Point((position.X) + 1, (position.Y) + 5);
                            break;

                        case 3:
                            position = new Point((position.X) - 1, (position.Y) + 5);
                            break;
                    }
                }
                else
                {
                    switch (productionLine)
                    {
                        case 0: // foto
                            // The table is recomputed in full on each call. Entry i is 117.5 * i /
                            // 197.5 truncated, so i = 20 gives 11.89, which becomes 11.
                            for (int i = 0; i < f0.Length; i++)
                            {
                                double db0 = 117.5 * i / 197.5;
                                f0[i] = (int)db0;
                            }
                            // Position comes from j rather than being accumulated: x moves 2 px
                            // per step and y follows f0[2 * j], each offset by half the sprite so
                            // the start point is its centre. At j = 10: x = -40 + 20 - w/2 and y =
                            // 47 + 11 - h/2.
                            position = new Point((startPoint0.X) + (2 * j) - pictureCells[0].Width / 2,
                                (startPoint0.Y) + f0[2 * j] - pictureCells[0].Height / 2);
                            // The collision test runs after the new position is set, so Area
                            // reflects this step.
                            CatchBroken(0);
                            break;

                        case 1:
                            for (int i = 0; i < f1.Length; i++)
                            {
                                double fdb1 = 107.5 * i / 187.5;
                                f1[i] = (int)fdb1;
                            }
                            position = new Point((startPoint1.X) - (2 * j) - pictureCells[1].Width / 2,
                                (startPoint1.Y) + f1[2 * j] - pictureCells[1].Height / 2);
                            CatchBroken(1);
                            break;

                        case 2:
                            for (int i = 0; i < f2.Length; i++)
                            {
                                double fdb2 = 112.5 * i / 197.5;
                                f2[i] = (int)fdb2;
                            }
                            position = new Point((startPoint2.X) + (2 * j) - pictureCells[2].Width / 2,
                                (startPoint2.Y) - f2[2 * j] - pictureCells[2].Height / 2);
                            CatchBroken(2);
                            break;

                        case 3:
                            for (int i = 0; i < f3.Length; i++)
                            {
                                double fdb3 = 107.5 * i / 187.5;
                                f3[i] = (int)fdb3;
                            }
                            position = new Point((startPoint3.X) - (2 * j) - pictureCells[3].Width / 2,
                                (startPoint3.Y) - f3[2 * j] - pictureCells[3].Height / 2);
                            CatchBroken(3);
                            break;

                        case 4:
                            position = new Point((position.X) + game.Productionspeed, (position.Y));

                            if (position.X > game.ClientRectangle.Width)
                            {
                                game.DUTs.Remove(this);
                            }
                            break;
                    }
                }
            }
            j++;
        }

        ///<summary>
        /// Area
        ///</summary>
        ///<returns>
        ///A Rectangle value...
        ///</returns>
        public Rectangle Area
        {
            // The size comes from the current sprite, so Area changes when a full-size break frame
            // replaces the half-size sprite. Each read re-runs DUTPicture's state and time checks.
            get { return new Rectangle(position, DUTPicture().Size); }
        }

        /// <summary> catched = true </summary>
        /// <returns> bool Catched </returns>
        public bool Catched
        {
            get { return catched; }
            // Assigning either flag, even false, restamps time, which restarts the break animation
            // and the removal countdown.
            set { catched = value; time = DateTime.Now; }
        }

        /// <summary> broken = true </summary>
        /// <returns> bool Broken </returns>
        public bool Broken
        {
            get { return broken; }
            set { broken = value; time = DateTime.Now; }
        }

        /// <summary> ProductionLine </summary>
        /// <returns> int ProductionLine </returns>
        public int ProductionLine
        {
            get { return productionLine; }
            // Changing the line later does not move the DUT; Move and DUTPicture simply follow the
            // new line's branches.
            set { productionLine = value; }
        }

        ///<summary>
        /// Paint
        ///</summary>
        ///<param name="g">
        /// A parameter of type Graphics
        ///</param>
        ///<returns>
        /// void value
        ///</returns>
        public void Paint(Graphics g)
        {
            if (broken == false && catched == false)
            {
                g.DrawImage(DUTPicture(), position);
            }
            else if (broken == true && catched == false)
            {
                TimeSpan verschil;

                DateTime actuelleTijd = DateTime.Now;
                verschil = actuelleTijd.Subtract(time);
                g.DrawImage(DUTPicture(), position);
                // The DUT is drawn once more and then removed when the millisecond component
                // exceeds 300, after the last frame (over 250 ms) has shown. Game.Paint walks the
                // list from the end, so this removal skips no other item.
                if (verschil.Milliseconds > 300)
                {
                    game.DUTs.Remove(this);
                }
            }
            else if (catched == true & broken == false)
            {
                TimeSpan verschil;

                verschil = DateTime.Now.Subtract(time);
                g.DrawImage(DUTPicture(), position);

                // Caught DUTs stay on screen for just over 200 ms before removal.
                if (verschil.Milliseconds > 200)
                {
                    game.DUTs.Remove(this);
                }
            }
        }
    }
}
