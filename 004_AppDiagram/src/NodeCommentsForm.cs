/*
 * Dialog for renaming a diagram node and editing its comment. The constructor fills the boxes from
 * the node and shows the type name of the node's own visual, or of its template's visual when the
 * node has none. On Load, the size saved at the previous close is restored and the box chosen by
 * the focus argument gets the input focus. When the dialog closes with OK, the text goes to
 * DocumentController.RenameNode. An AlreadyExists result shows a message and cancels the close so
 * another name can be typed.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace App.Diagram
{
    public sealed partial class NodeCommentsForm : Form
    {
        public enum NodeCommentsFocus
        {
            Name,
            Comment
        }

        private readonly DocumentController documentController;

        private readonly NodeItem node;

        private readonly NodeCommentsFocus focus;

        private string newName;

        private string newComment;

        public NodeCommentsForm(DocumentController documentControllerParam, NodeItem nodeParam, NodeCommentsFocus focusParam)
        {
            InitializeComponent();
            documentController = documentControllerParam;
            node = nodeParam;
            focus = focusParam;
            ElementVisual visual = node.GClass185_0 ?? node.Template.GClass185_0;
            LabelTypeOfTheNode.Text = visual.TypeName;
            LoadValues();
        }


        /// <summary>
        /// Shared by all instances and written on each close, so the next dialog opens at the last
        /// one's size; zero width and height means none has closed yet.
        /// </summary>
        private static Size lastSize = new Size(0, 0);

        private void NodeCommentsForm_Load(object sender, EventArgs e) {
            if(lastSize.Width + lastSize.Height > 0) {
                Size = lastSize;
            }
            switch (focus)
            {
                case NodeCommentsFocus.Name:
                    TextBoxName.Select();
                    break;

                default:
                    // Any focus value other than Name selects the comment box.
                    TextBoxComment.Select();
                    break;
            }
        }

        private void LoadValues()
        {
            TextBoxName.Text = node.Name;
            TextBoxComment.Text = node.Comments;
        }

        private void StoreValues()
        {
            newName = TextBoxName.Text;
            newComment = TextBoxComment.Text;
        }

        private void NodeCommentsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                StoreValues();
                LayoutController.RenameResult renameResult = documentController.RenameNode(node, newName, newComment);
                // Only AlreadyExists is handled; any other result lets the form close.
                switch (renameResult)
                {
                    case LayoutController.RenameResult.AlreadyExists:
                        EventBus.Resolve<IMessageService>().Show(this, CursorResources.NameAlreadyUsed, CursorResources.UnableToRenameNode, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        e.Cancel = true;
                        break;
                }
            }
            // Runs on every close attempt, including one cancelled just above.
            lastSize = Size;
        }
    }
}
