using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.Media;
using Properties = CatchTheDut.Properties;

namespace Game
{
    /// <summary>
    /// Game Class.
    /// </summary>
    public class Game
    {
        /// <summary>
        /// DUTs spawned per level; GameScore also compares caught-plus-broken counts against it to
        /// enable dropping.
        /// </summary>
        private const int DUTSPERLEVEL = 10;
        private const int STARTLIVES = 3;
        /// <summary>
        /// PLINETOP and PLINEHEIGHT place the 27 one-pixel rectangles of the sloped line edge, and
        /// PLINEBOTTOM gives the y of the flat strip below them.
        /// </summary>
        private const int PLINETOP = 270;
        private const int PLINEHEIGHT = 27;
        private const int PLINEBOTTOM = 298;

        /// <summary> productionspeed </summary>
        private int productionspeed = 1;
        /// <summary> Rectangle array </summary>
        private Rectangle[] floor = new Rectangle[6];
        /// <summary> arrows </summary>
        private int arrows;
        /// <summary> floorSize array </summary>
        private double[] floorSize = new double[3]; 
        /// <summary> Robot </summary>
        private Robot robot;
        /// <summary> DUT List </summary>
        private List<DUT> duts;
        /// <summary> clientRectangle </summary>
        private Rectangle clientRectangle;

        /// <summary> lives </summary>
        private int lives;
        /// <summary> livesgot </summary>
        private int livesgot;
        /// <summary> score </summary>
        private int score;
        /// <summary> dutstogo </summary>
        private int dutstogo;

        // productioninstellingen
        /// <summary> dropDUTs </summary>
        private bool dropDUTs;

        /// <summary> collectedDUTs </summary>
        private int collectedDUTs;
        /// <summary> catchedDUTs </summary>
        private int catchedDUTs;
        /// <summary> brokenDUTs </summary>
        private int brokenDUTs;
               

        /// <summary> productionLine </summary>
        private int productionLine;
        /// <summary> random </summary>
        private Random rand = new Random();
        /// <summary> dut </summary>
        private DUT dut;

        /// <summary> scoreFont </summary>
        private Font scoreFont = new Font("Arial", 11, FontStyle.Regular);
        /// <summary> gameTimer </summary>
        private Timer gameTimer;

        /// <summary> waitTime array </summary>
        private double[] waitTime = new double[4];

        /// <summary> productionLineRectangles </summary>
        private Rectangle[] productionLineRectangles = new Rectangle[28];

        /// <summary> lastDUT </summary>
        private int lastDUT;
        /// <summary> countTick </summary>
        private int countTick;

        // achtergronden
        /// <summary> bodePicture </summary>
        private Bitmap bodePicture = new Bitmap(Properties.Resources.bode);
        /// <summary> background </summary>
        private Bitmap background = new Bitmap(Properties.Resources.Background);
        /// <summary> backgroundDown </summary>
        private Bitmap backgroundDown = new Bitmap(Properties.Resources.BackgroundComputer);
        /// <summary> backgroundDownDown </summary>
        private Bitmap backgroundDownDown = new Bitmap(Properties.Resources.BackgroundDown);
        /// <summary> level </summary>
        private int level;
        /// <summary> startlevel </summary>
        private int startlevel;

        // posities
        /// <summary> scoreScreen </summary>
        public Point scoreScreen = new Point(252, 28);
        /// <summary> dropDUTscreen </summary>
        public Point dropDUTscreen = new Point(464, 230);
        /// <summary> allowDUT </summary>
        private bool allowDUT;

        /// <summary> gameOver </summary>
        public bool gameOver;

        // functionele properties

        /// <summary> DropDUTs </summary>
        /// <returns>bool value</returns>
        public bool DropDUTs
        {
            get { return dropDUTs; }
            set { dropDUTs = value; }
        }

        /// <summary> productionLineRectangles property array </summary>
        /// <returns>Rectangle[] value</returns>
        public Rectangle[] ProducionLineRectangles
        {
            // Returns the array itself, so callers share and can change the same rectangles.
            get { return productionLineRectangles; }
            set { productionLineRectangles = value; }
        }

        /// <summary> collectedDUT </summary>
        /// <returns>int value</returns>
        public int CatchedDUTs
        {
            get { return catchedDUTs; }
            set { catchedDUTs = value; }
        }

        /// <summary> level </summary>
        /// <returns>int value</returns>
        public int Level
        {
            get { return level; }
            set { level = value; }
        }

        /// <summary> startlevel </summary>
        /// <returns>int value</returns>
        public int Startlevel
        {
            get { return startlevel; }
            set { startlevel = value; }
        }

        /// <summary> score </summary>
        /// <returns>int value</returns>
        public int Score
        {
            get { return score; }
            set { score = value; }
        }

        /// <summary> allowDUT </summary>
        /// <returns>bool value</returns>
        public bool AllowDUT
        {
            get { return allowDUT; }
            // While true, the next tick draws a fresh random line from 0 to 3.
            set { allowDUT = value; }
        }

        /// <summary> clientrectangle property </summary>
        /// <returns>Rectangle value</returns>
        public Rectangle ClientRectangle
        {
            get { return clientRectangle; }
            set { clientRectangle = value; }
        }

        /// <summary> productionspeed </summary>
        /// <returns>int value</returns>
        public int Productionspeed
        {
            // Pixels per tick that line-4 DUTs move in DUT.Move.
            get { return productionspeed;
            }
            set { productionspeed = value; }
        }

        /// <summary> productionLine </summary>
        /// <returns>int value</returns>
        public int ProductionLine 
        {
            get {return productionLine;} 
            // Current spawn line; 4 means the drop phase, with no random spawning.
            set { productionLine = value; }
        }

        /// <summary> Robot </summary>
        /// <returns>Robot value</returns>
        public Robot Robot 
        { 
            get{return robot;}
            set{robot = value;}
        }

        /// <summary> DUT List </summary>
        /// <returns>DUT List value</returns>
        public List<DUT> DUTs
        {
            // The same list DUTs remove themselves from while moving or painting.
            get { return duts; }
            set { duts = value; }
        }

        /// <summary> floor array </summary>
        /// <returns>Rectangle[] value</returns>
        public Rectangle[] Floor 
        {
            // DUT.CatchBroken indexes this by its line number 0 to 3.
            get { return floor; }
            set { floor = value; }
        }

        /// <summary> gameTimer </summary>
        /// <returns>Timer value</returns>
        public Timer GameTimer{
            get { return gameTimer; }
            set { gameTimer = value; }
        }


        /// <param name="level">The level parameter.</param>
        /// <param name="pressedKeys">The pressedKeys parameter.</param>
        /// <param name="gameTimer">The gameTimer parameter.</param>
        /// <param name="clientRectangle">The clientRectangle parameter.</param>
        public Game(int level, List<Keys> pressedKeys, Timer gameTimer, Rectangle clientRectangle)
        {
            // The timer's Interval sizes waitTime below, so it must be set before the Game is
            // built.
            this.gameTimer = gameTimer;

            this.clientRectangle = clientRectangle;

            // Rechthoeken maken
            robot = new Robot(this, pressedKeys);
            duts = new List<DUT>();
            
            lastDUT = 3;
            this.level = level;
            // startlevel keeps the entry level for the score form while level advances.
            startlevel = level;

            floor[4] = new Rectangle(170, 160, 270, 275); //main coveyor band
            floor[0] = new Rectangle(190, 180 , 15 , 15 );
            floor[1] = new Rectangle(clientRectangle.Right - 195, 180, 15, 15 );
            floor[2] = new Rectangle(195, clientRectangle.Bottom - 195 , 10, 10 );
            floor[3] = new Rectangle(clientRectangle.Right - 195, clientRectangle.Bottom - 195 , 10, 10 );
            floor[5] = new Rectangle(clientRectangle.Right - 210 , 280, 25 , 5 );

            // Fills entries 0 to 26 with 1x1 rectangles, two pixels left per pixel down: i = 0 is
            // at (439, 270) and i = 26 at (387, 296). The if leaves index 27 for the strip set
            // next.
            for (int i = 0; i < productionLineRectangles.Length; i++)
            {
                if (i < PLINEHEIGHT)
                {
                    productionLineRectangles[i] = new Rectangle(439 - 2 * i, PLINETOP + i, 1, 1);
                }
            }
            // The last entry is a 54 px wide strip along y = 298.
            productionLineRectangles[PLINEHEIGHT] = new Rectangle(385, PLINEBOTTOM, 54, 1);

            // bijhorende size van de rechthoeken van de productielinie
            floorSize[0] = (floor[4].Width - robot.Area.Width);
            floorSize[1] = (floor[4].Height - robot.Area.Height);
            floorSize[2] = Math.Sqrt(Math.Pow(floorSize[0], 2) + Math.Pow(floorSize[1], 2));

            // wachttijd instellen
            for (int i = 0; i < floorSize.Length; i++)
            {
                // waitTime is compared with countTick, so it works as a tick count: distance times
                // interval times 0.1, divided by velocity. The horizontal and vertical entries get
                // an extra √2 (about 1.414), all entries are tripled, and the starting level cuts
                // them 10% per level, so level 2 multiplies by 0.9² = 0.81.
                waitTime[i] = (floorSize[i] *
                               this.gameTimer.Interval) *
                               0.1 / robot.Velocity;

                if (i <= 1)
                {
                    waitTime[i] = waitTime[i] * Math.Sqrt(2);
                }
                

                waitTime[i] = waitTime[i] * 3;

                waitTime[i] = waitTime[i] * Math.Pow(0.90, level);


            }
            waitTime[3] = waitTime[2] * 1.5;

            // The handler is attached and the counters are set before Start, so the first tick
            // sees a complete state.
            this.gameTimer.Tick += new EventHandler(gameTimer_Tick);
            gameOver = false;

            // waarde van de tickCounter op 0 instellen
            countTick = 0;

            score = 0;
            dutstogo = DUTSPERLEVEL;
            lives = STARTLIVES;
            // Bonus lives already granted, one per 10000 points.
            livesgot = 0;
            allowDUT = true;

            this.gameTimer.Start();
        }

        ///	<summary>
        /// CreateDUT
        ///	</summary>
        ///<param name="productionL">A parameter of type Int32</param>
        /// <returns>void value. Create a DUt</returns>
        private void CreateDUT(int productionL)
        {
            // Spawns a DUT and restarts the spawn clock; countTick counts ticks since the last
            // spawn or drop.
            dut = new DUT(productionL, this);
            duts.Add(dut);

            countTick = 0;
            lastDUT = productionL;

            if (productionL != 4)
            {
                dutstogo--;
            }
            // After a sloped-line spawn the next tick picks a new random line; after a drop
            // allowDUT keeps its value.
            if (lastDUT != 4)
            {
                allowDUT = true;
            }

            //if level complete
            if (dutstogo == 0)
            {
                dutstogo = DUTSPERLEVEL;
                productionLine = 4;
                allowDUT = false;
                for (int i = 0; i < waitTime.Length; i++)
                {
                    if (level < 14)
                    {
                        waitTime[i] = waitTime[i] * 0.90;
                    }
                }
            }

        }

        /// <summary> spel </summary>
        ///<note type="implements">Game.Timer.gameTimer_Tick EventHandler</note>
        private void gameTimer_Tick(object sender, EventArgs e)
        {
            // arrows drives the blink of the drop hint in Paint, which resets it at 100.
            arrows++;

            //tellen hoeveel loops voorbij zijn om de productielijn en de DUT te sturen
            countTick++;

            if (allowDUT == true)
            {
                // Next(0, 4) excludes 4, so a random pick is always a sloped line; it is kept
                // until CreateDUT allows a new pick.
                productionLine = rand.Next(0, 4);
                allowDUT = false;
            }
               
            switch (productionLine)
            {
                case 0:

                    if (lastDUT == 0 && countTick > 50)
                    {
                        CreateDUT(0);
                    }
                    else if (lastDUT == 1 && countTick > (waitTime[0]))
                    {
                        CreateDUT(0);
                    }
                    else if (lastDUT == 2 && countTick > (waitTime[1]))
                    {
                        CreateDUT(0);
                    }
                    else if (lastDUT == 3 && countTick > (waitTime[2]))
                    {
                        CreateDUT(0);                        
                    }
                    break;

                case 1:
                    if (lastDUT == 1 && countTick > 50)
                    {
                        CreateDUT(1);
                    }
                    else if (lastDUT == 0 && countTick > (waitTime[0]))
                    {
                        CreateDUT(1);
                    }
                    else if (lastDUT == 3 && countTick > (waitTime[3]))
                    {
                        CreateDUT(1);
                    }
                    else if (lastDUT == 2 && countTick > (waitTime[2]))
                    {
                        CreateDUT(1);
                    }
                    break;

                case 2:
                    if (lastDUT == 2 && countTick > 50)
                    {
                        CreateDUT(2);
                    }
                    else if (lastDUT == 3 && countTick > (waitTime[0]))
                    {
                        CreateDUT(2);
                    }
                    else if (lastDUT == 0 && countTick > (waitTime[1]))
                    {
                        CreateDUT(2);
                    }
                    else if (lastDUT == 1 && countTick > (waitTime[2]))
                    {
                        CreateDUT(2);
                    }
                    break;

                case 3:
                    if (lastDUT == 3 && countTick > 50)
                    {
                        CreateDUT(3);
                    }
                    else if (lastDUT == 2 && countTick > (waitTime[0]))
                    {
                        CreateDUT(3);
                    }
                    else if (lastDUT == 1 && countTick > (waitTime[3]))
                    {
                        CreateDUT(3);
                    }
                    else if (lastDUT == 0 && countTick > (waitTime[2]))
                    {
                        CreateDUT(3);
                    }
                    break;

                case 4:
                    // A drop needs the robot's HelpArea over floor[5], more than 25 ticks since
                    // the last spawn or drop, and dropping enabled by GameScore. CreateDUT resets
                    // countTick, so drops come at least 26 ticks apart.
                    if (robot.HelpArea.IntersectsWith(floor[5]) && countTick > 25 && dropDUTs == true)
                    {
                        if (collectedDUTs > 0)
                        {
                            collectedDUTs--;
                            CreateDUT(4);
                        }

                        // Checked in the same tick as the last drop, so the level advances at
                        // once. lastDUT = 3 and allowDUT = true restart random spawning, and
                        // brokenDUTs is cleared for the next level's count.
                        if (collectedDUTs < 1)
                        {
                            dropDUTs = false;
                            level++;
                            allowDUT = true;
                            lastDUT = 3;
                            brokenDUTs = 0;

                            SoundPlayer soundPlayer = new SoundPlayer(Properties.Resources.startsignal);
                            soundPlayer.Play();
                        }
                    }
                    break;
            }

            //Movement
            for (int i = duts.Count - 1; i >= 0; i--)
            {
                // The loop runs from the end because Move can remove a DUT from duts. Move may
                // also call GameScore, which on game over marks every DUT broken.
                DUT dut = duts[i];
                if (dut != null)
                {
                    dut.Move();
                }
            }
        }

        /// <summary> Keeps track of the DUTs collected and broken. </summary>
        /// <param name="todo">collect or break</param>
        public void GameScore(string todo) 
        {
            // DUT.CatchBroken passes "increment" or "decrement"; any other string reaches only the
            // level check at the end.
            switch (todo)
            {
                // DUT catched
                case "increment":
                 
                    // collectedDUTs counts caught DUTs waiting to be dropped and falls with each
                    // drop; catchedDUTs is the session total.
                    collectedDUTs++;
                    // Each catch scores collectedDUTs times (level + 1)², capped at 15² = 225
                    // above level 14. At level 2 the third waiting catch adds 3 × 9 = 27.
                    catchedDUTs++;
                    //score berekening + levens toekennen
                    if (level <= 14)
                    {
                        //score berekening
                        score = score + collectedDUTs *
                            (Convert.ToInt32(Math.Pow((level + 1), 2)));
                    }
                    else
                    {
                        //score berekening
                        score = score + collectedDUTs *
                            (Convert.ToInt32(Math.Pow(15, 2)));
                    }
                     
                    // Integer division grants lives by the 10000: reaching 10500 with livesgot 0
                    // gives 1 > 0, so one life is added and livesgot becomes 1. At most one life
                    // is added per call.
                    if (score / 10000 > livesgot)
                    {
                        lives++;
                        livesgot++;
                    }
                    break;

                // broken DUT
                case "decrement":

                    brokenDUTs++;

                    // With more than one life left, a break costs one; otherwise lives reaches
                    // zero or below and the game ends.
                    if (lives > 1){
                        lives--;
                    }
                    else
                    {
                        lives--;
                        gameOver = true;

                        // stop the position from the robot and the velocity of the robot
                        robot.Position = new Point(250, 250);
                        // The robot is parked at (250, 250) and its velocity set to 0.
                        robot.Velocity = 0;

                        allowDUT = false; 
                        productionLine = 4; 

                        // Uncaught DUTs then play the break sequence and are removed by Paint.
                        foreach (DUT dut in duts)
                        {
                            dut.Broken = true; 
                        }
                           // ShowDialog is modal, so this call, and the DUT.Move that led to it,
                           // return only after the form closes. Levels are shown one-based.
                           ScoreForm scoreform = new ScoreForm();
                           scoreform.StartPosition = FormStartPosition.CenterParent;
                        // scorescherm
                        scoreform.TextBoxName.Enabled = true;
                        scoreform.ButtonAdd.Enabled = true;
                        scoreform.LabelScore.Text = score.ToString();
                        scoreform.LabelDUTs.Text = catchedDUTs.ToString();
                        scoreform.LabelLevel.Text = (level + 1).ToString();
                        scoreform.LabelSLevel.Text = (startlevel + 1).ToString();
                        scoreform.Saved = false;
                        scoreform.ShowDialog();

                    }
                    break;

            }

            //level klaarzetten
            if (collectedDUTs + brokenDUTs == DUTSPERLEVEL) 
            {
                // The drop phase opens on the call where caught-plus-broken reaches exactly
                // DUTSPERLEVEL.
                dropDUTs = true;
            }
        }       

        /// <summary> tekening tekenen </summary>
        public void Paint(Graphics g)
        {
            // achtergrond
            g.DrawImage(background, 0, 0, 600, 600);

            // duts
            for (int i = duts.Count - 1; i >= 0; i--)
            {
                if (duts[i] != null)
                {
                    if (duts[i].ProductionLine == 0 || duts[i].ProductionLine == 1 || 
                        duts[i].ProductionLine == 4)
                    {
                        duts[i].Paint(g);
                    }
                }
            }

            // robot
            robot.Paint(g);
           
            // achtergrond
            if (robot.Area.Y <= 275) // boven lijn
            {
                // When the robot's top is at or above y = 275, an overlay covers it and line-4
                // DUTs are painted again so they appear in front.
                g.DrawImage(backgroundDown, 0, 0, 600, 600);
                // duts
                for (int i = duts.Count - 1; i >= 0; i--)
                {
                    if (duts[i] != null)
                    {
                        if (duts[i].ProductionLine == 4)
                        {
                            duts[i].Paint(g);
                        }
                    }
                }
            }

            // broken duts
            for (int i = duts.Count - 1; i >= 0; i--)
            {
                if (duts[i] != null)
                {
                    // Broken lower-line DUTs are drawn before the lower overlay and end up behind
                    // it.
                    if ((duts[i].ProductionLine == 2 || duts[i].ProductionLine == 3)
                        && duts[i].Broken == true)
                    {
                        duts[i].Paint(g);
                    }
                }
            }

            // achtergrond computer onder lijn
            g.DrawImage(backgroundDownDown, 0, 0, 600, 600);

            // catched duts
            for (int i = duts.Count - 1; i >= 0; i--)
            {
                if (duts[i] != null)
                {
                    // Unbroken lower-line DUTs are drawn after the overlay, in front of it.
                    if ((duts[i].ProductionLine == 2 || duts[i].ProductionLine == 3)
                        && duts[i].Broken == false)
                    {
                        duts[i].Paint(g);
                    }
                }
            }


            // tekst
            g.DrawString("Level " + (level + 1).ToString(), scoreFont, Brushes.Blue,
                scoreScreen);
            g.DrawString("Score " + score.ToString(), scoreFont, Brushes.Blue,
                scoreScreen.X, scoreScreen.Y + 14);
            g.DrawString("Catched DUTs " + catchedDUTs.ToString(), scoreFont, Brushes.Blue,
                scoreScreen.X, scoreScreen.Y + 28);
            // Lives are shown 80 px right of the level text.
            g.DrawString(lives + "x", scoreFont, Brushes.Blue,
             scoreScreen.X + 80, scoreScreen.Y);

            g.DrawImage(bodePicture, scoreScreen.X + 100, scoreScreen.Y + 5);

            // pijlen 
            if (productionLine == 4 && dropDUTs == true)
            {
                // For the first 50 counts the DUT_drop image shows, then ArrowsDUT until the count
                // reaches 100 and resets, so the hint blinks every 100 ticks.
                if (arrows >= 50)
                {
                    g.DrawImage(Properties.Resources.ArrowsDUT, dropDUTscreen.X,
                    dropDUTscreen.Y, Properties.Resources.ArrowsDUT.Width,
                    Properties.Resources.ArrowsDUT.Height);
                    
                    if (arrows >= 100)
                    {
                        arrows = 0;
                    }
                }
                else 
                {
                    g.DrawImage(Properties.Resources.DUT_drop, dropDUTscreen.X,
                   dropDUTscreen.Y, Properties.Resources.DUT_drop.Width,
                   Properties.Resources.DUT_drop.Height);
                }
            }

            // The hook appears whenever no collected DUTs are waiting but at least one has been
            // caught this session.
            if (collectedDUTs < 1 && catchedDUTs > 0)
            {
                g.DrawImage(Properties.Resources.hook, dropDUTscreen.X, dropDUTscreen.Y,
                    Properties.Resources.hook.Width, Properties.Resources.hook.Height);
            }
        }
    }
}
