/*
 * Holds the board that commands work on; ActiveBoard reads the virtual CurrentBoard, so overriding
 * CurrentBoard also changes ActiveBoard unless ActiveBoard is overridden too.
 */
namespace App.Diagram
{
    public class GroupHolder
    {
        private Board currentBoard;

        public virtual Board CurrentBoard
        {
            get
            {
                return this.currentBoard;
            }
            set
            {
                this.currentBoard = value;
            }
        }

        protected virtual Board ActiveBoard
        {
            get
            {
                return this.CurrentBoard;
            }
        }
    }
}
