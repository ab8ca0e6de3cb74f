/*
 * Moves and draws a player-controlled robot sprite. The constructor subscribes GameTimer_Tick to
 * the game timer, so every tick reads the key list passed in and moves the robot by velocity
 * pixels per held arrow key. The robot is kept inside Floor[4] and pushed back out of any
 * production-line rectangle its HelpArea strip overlaps. RobotPicture picks a sprite from the
 * floor region the robot overlaps, then from the held arrow keys. Paint draws that sprite relative
 * to the position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace Game
{
   public class Robot
    {

       /// <summary>
       /// Indices 8 to 11 load the same resources as 0 to 3; the low cells are shown for floor
       /// regions and the high cells for diagonal key pairs.
       /// </summary>
       Bitmap[] pictureCells = new Bitmap[12];
       /// <summary>
       /// Pixels moved per tick for each held arrow key.
       /// </summary>
       private int velocity = 5;
       Point position;

       Game game;


       /// <summary>
       /// Holds the caller's list reference rather than a copy, so keys the caller adds or removes
       /// are seen on the next tick and paint.
       /// </summary>
       List<Keys> pressedKeys;

       /// <summary>
       /// A 50x50 square whose top-left corner is the position; it is used for floor bounds and
       /// floor-region sprite checks.
       /// </summary>
       public Rectangle Area
       {
           get { return new Rectangle(position.X, position.Y, 50, 50); }
       }

       /// <summary>
       /// A strip the full width of Area, from 16 to 34 pixels below the top; for position
       /// (100,200) it spans y 216 to 233. Production-line collisions and Floor[5] checks use this
       /// strip.
       /// </summary>
       public Rectangle HelpArea
       {
           get { return new Rectangle(position.X, position.Y + 16, 50, 18); }
       }

       public Point Position
       {
           get { return position; }
           set { position = value; }
       }
       public int Velocity
       {
           get { return velocity; }
           set { velocity = value; }
       }
       public List<Keys> PressedKeys
       {
           get { return pressedKeys; }
           set { pressedKeys = value; }
       }
       public Robot(Game game,List<Keys> pressedKeys)
       {
           this.game = game;
           this.pressedKeys = pressedKeys;

           // Area's top-left corner starts at the centre of the client area, so the robot's box
           // extends right and down from there.
           position = new Point(this.game.ClientRectangle.Width / 2, this.game.ClientRectangle.Height / 2);

           game.GameTimer.Tick += new EventHandler(GameTimer_Tick);

           pictureCells[0] = new Bitmap(CatchTheDut.Properties.Resources.leftbehind);
           pictureCells[1] = new Bitmap(CatchTheDut.Properties.Resources.rightbehind);
           pictureCells[2] = new Bitmap(CatchTheDut.Properties.Resources.leftfront);
           pictureCells[3] = new Bitmap(CatchTheDut.Properties.Resources.rightfront);
           pictureCells[4] = new Bitmap(CatchTheDut.Properties.Resources.robotfront);
           pictureCells[5] = new Bitmap(CatchTheDut.Properties.Resources.robotBehind);
           pictureCells[6] = new Bitmap(CatchTheDut.Properties.Resources.robotLeft);
           pictureCells[7] = new Bitmap(CatchTheDut.Properties.Resources.right);
           pictureCells[8] = new Bitmap(CatchTheDut.Properties.Resources.leftbehind);
           pictureCells[9] = new Bitmap(CatchTheDut.Properties.Resources.rightbehind);
           pictureCells[10] = new Bitmap(CatchTheDut.Properties.Resources.leftfront);
           pictureCells[11] = new Bitmap(CatchTheDut.Properties.Resources.rightfront);

       }
       /// <summary>
       /// The checks run in priority order. Overlap with Floor[0] to Floor[3] wins first, then
       /// HelpArea on Floor[5] while ProductionLine is 4, then the held keys. With no arrow key
       /// held, the front sprite in cell 4 is used.
       /// </summary>
       Bitmap RobotPicture()
       {

           if (this.Area.IntersectsWith(game.Floor[0]))
           {
                   return pictureCells[0];             
           }
           if (this.Area.IntersectsWith(game.Floor[1]))
           {
               return pictureCells[1];
           }
           if (this.Area.IntersectsWith(game.Floor[2]))
           {
               return pictureCells[2];
           }
           if (this.Area.IntersectsWith(game.Floor[3]))
           {
               return pictureCells[3];
           }
           if (this.HelpArea.IntersectsWith(game.Floor[5])&&game.ProductionLine==4)
           {
               return pictureCells[7];
           }
           if(pressedKeys.Count > 0)
           { 
               // The diagonal tests use Contains, not index i, so any held pair returns on the
               // first pass. Otherwise the most recently added arrow key wins: for keys [Down,
               // Space], Space matches nothing and Down then gives cell 4.
               for(int i=pressedKeys.Count-1;i>=0;i--)
               {

                   if (pressedKeys.Contains(Keys.Left) && pressedKeys.Contains(Keys.Down))
                   {
                       return pictureCells[10];
                   }
                   if (pressedKeys.Contains(Keys.Right) && pressedKeys.Contains(Keys.Down))
                   {
                       return pictureCells[11];
                   }
                   if (pressedKeys.Contains(Keys.Left) && pressedKeys.Contains(Keys.Up))
                   {
                       return pictureCells[8];
                   }
                   if (pressedKeys.Contains(Keys.Right) && pressedKeys.Contains(Keys.Up))
                   {
                       return pictureCells[9];
                   }
                   if (Keys.Left == pressedKeys[i])
                   {
                       return pictureCells[6];
                   }
                   if (Keys.Right == pressedKeys[i])
                   {
                       return pictureCells[7];
                   }
                   if (Keys.Up == pressedKeys[i])
                   {
                       return pictureCells[5];
                   }
                   if (Keys.Down == pressedKeys[i])
                   {
                       return pictureCells[4];
                   }
                                     
               }
           }
           return pictureCells[4];       
       }
       public void Paint(Graphics g)
       {
           // The sprite is drawn 20 pixels left of and 50 pixels above the position, not at Area's
           // corner.
           g.DrawImage(RobotPicture(), new Point(position.X - 20, position.Y - 50));
       }
       void GameTimer_Tick(object sender, EventArgs e)
       {
           // These flags start false each tick and build up as the held keys are processed. Later
           // keys in the same tick therefore see directions set by earlier ones.
           bool isGoingToRight = false;
           bool goesTop = false;
           bool goesBottom = false;
           bool _2Direction = false;
           // The first production-line rectangle is the starting candidate for the leftmost
           // overlapping rectangle, even when it does not overlap.
           Rectangle biggestIntersection = new Rectangle(game.ProducionLineRectangles[0].Location, game.ProducionLineRectangles[0].Size);
           

           if (this.pressedKeys != null)
           {
               // Movement is frozen while HelpArea is on Floor[5] and DropDUTs is set.
               if (!HelpArea.IntersectsWith(game.Floor[5]) || !game.DropDUTs)
               {
                   // Every held key is applied, newest first, so opposite keys cancel each other
                   // within one tick.
                   for (int i = pressedKeys.Count - 1; i >= 0; i--)
                   {
                       if (Keys.Left == pressedKeys[i])
                       {
                           // A move happens only while the edge is inside Floor[4]; the loop then
                           // walks back one pixel at a time. With a floor left of 10, Area.Left 12
                           // and velocity 5, the step gives 7 and the loop returns it to 10.
                           if (Area.Left > game.Floor[4].Left)
                           {
                               position.X = position.X - velocity;
                               while (Area.Left < game.Floor[4].Left)
                               {
                                   position.X += 1;
                               }
                           }
                       }

                       if (Keys.Right == pressedKeys[i])
                       {
                           if (Area.Right < game.Floor[4].Right)
                           {
                               position.X = position.X + velocity;
                               isGoingToRight = true;
                               while (Area.Right > game.Floor[4].Right)
                               {
                                   position.X -= 1;
                               }
                           }
                       }
                       if (Keys.Up == pressedKeys[i])
                       {
                           if (Area.Top > game.Floor[4].Top)
                           {
                               position.Y = position.Y - velocity;
                               goesTop = true;
                               while (Area.Top < game.Floor[4].Top)
                               {
                                   position.Y += 1;
                               }
                           }
                       }
                       if (Keys.Down == pressedKeys[i])
                       {
                           if (Area.Bottom < game.Floor[4].Bottom)
                           {
                               position.Y = position.Y + velocity;
                               goesBottom = true;
                               while (Area.Bottom > game.Floor[4].Bottom)
                               {
                                   position.Y -= 1;
                               }
                           }
                       }
                       // Collision resolution runs after each key, not once per tick.
                       for (int j = 0; j < game.ProducionLineRectangles.Length; j++)
                       {
                           if (game.ProducionLineRectangles[j].IntersectsWith(HelpArea))
                           {
                               // For a rightward move without Down, touching the last rectangle
                               // steps back 5. Any other rectangle lifts the robot 3 and snaps
                               // Area.Right to Floor[4].Right. Setting j to 0 makes the scan
                               // resume at index 1 after the loop increment.
                               if (isGoingToRight && !goesBottom && !_2Direction)
                               {
                                   if (HelpArea.IntersectsWith(game.ProducionLineRectangles[game.ProducionLineRectangles.Length - 1]))
                                   {
                                       position.X -= 5;
                                   }
                                   else
                                   {
                                       position.Y -= 3;
                                       position.X = game.Floor[4].Right - HelpArea.Width;
                                       j = 0;
                                       _2Direction = true;
                                   }
                               }
                               else
                                   if (isGoingToRight && goesBottom)
                                   {
                                       position.X -= 5;
                                       position.Y -= 5;
                                   }
                                   else
                                   {

                                       // For a downward move the robot lifts 2, once per tick;
                                       // _2Direction blocks repeats.
                                       if (goesBottom && !_2Direction)
                                       {
                                           position.Y -= 2;
                                           _2Direction = true;
                                       }
                                       else
                                           if (goesTop)
                                           {

                                               // For an upward move, only the last rectangle pushes
                                               // the robot back down by 5.
                                               if (HelpArea.IntersectsWith(game.ProducionLineRectangles[game.ProducionLineRectangles.Length - 1]))
                                               {
                                                   position.Y += 5;
                                               }
                                           }


                                   }
                               // HelpArea.Right cancels out of both sides, so this keeps the
                               // rectangle with the smallest X, that is the leftmost overlapping
                               // one.
                               if (HelpArea.Right - game.ProducionLineRectangles[j].X > HelpArea.Right - biggestIntersection.X)
                               {

                                       biggestIntersection = game.ProducionLineRectangles[j];


                               }

                           }
                       }
                       // IntersectsWith does not count edges that only touch. If the robot still
                       // overlaps the chosen rectangle, it is shifted left until HelpArea.Right
                       // sits one pixel before that rectangle's Left. For HelpArea.Right 320 and
                       // Left 300, X drops by 21.
                       if (HelpArea.IntersectsWith(biggestIntersection) == true )
                       {
                           position.X -= (HelpArea.Right - biggestIntersection.Left) + 1;

                       }

                   }

               }
           }
       }
    }
}
