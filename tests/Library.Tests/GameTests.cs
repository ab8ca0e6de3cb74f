/*
 * Runs the game logic by hand. A game is built with its timer stopped, a DUT is dropped on a
 * production line, and Move is called until the DUT is caught, breaks or reaches the step limit.
 * Where the robot stands decides the outcome and the score.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace Library.Tests
{
    public class GameTests
    {
        static Game.Game NewGame()
        {
            // The timer is handed to the game and then stopped, so only the test's own Move calls
            // advance the DUT.
            var timer = new Timer { Interval = 10 };
            var game = new Game.Game(0, new List<Keys>(), timer, new Rectangle(0, 0, 600, 600));
            timer.Stop(); // ticks are driven by hand
            return game;
        }

        static Game.DUT Drop(Game.Game game, int line)
        {
            var dut = new Game.DUT(line, game);
            game.DUTs.Add(dut);
            // At most 117 moves keeps the loop finite even if neither flag is ever set.
            for (int i = 0; i < 117 && !dut.Catched && !dut.Broken; i++)
                dut.Move();
            return dut;
        }

        [Fact]
        public void RobotOnTheSquareCatchesTheDut()
        {
            var game = NewGame();
            game.Robot.Position = game.Floor[1].Location;
            var dut = Drop(game, 1);
            Assert.True(dut.Catched);
            Assert.False(dut.Broken);
            Assert.Equal(1, game.CatchedDUTs);
            Assert.Equal(1, game.Score); // 1 carried × (level 0 + 1)²
        }

        [Fact]
        public void DutBreaksWhenTheRobotIsElsewhere()
        {
            var game = NewGame();
            game.Robot.Position = game.Floor[3].Location;
            var dut = Drop(game, 0);
            Assert.True(dut.Broken);
            Assert.Equal(0, game.CatchedDUTs);
            Assert.Equal(0, game.Score);
        }
    }
}
