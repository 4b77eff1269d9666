/*
 * A Windows Forms diagram viewer control that builds a right-click context menu from the current
 * selection and maps each entry to a call on the shared controller. The controller is cast to
 * LayoutController, DiagramModel2, DocumentEditor, ViewController or NodeEditor, depending on the
 * action. Creating groups and components, and editing group settings or node comments, go through
 * modal forms. Before each form is shown, the matching event hands it to subscribers so they can
 * adjust it. View locking is delegated to callbacks set by the host. The ContextMenuOpening event
 * lets hosts change the menu after the control has filled it and before it is displayed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ns1;
using ns3;

namespace App.Diagram
{
	public class NodeGraphControl : ViewerControl
	{
		/// <summary>
		/// Receives the menu being built, the click point in control coordinates as passed to
		/// ShowContextMenu, and that same point mapped into diagram coordinates.
		/// </summary>
		public delegate void ContextMenuOpeningHandler(ContextMenuStrip contextMenu, Point globalPosition, Vector2 localPosition);

		private ContextMenuOpeningHandler contextMenuOpening;

		private Action<ComponentModelEditForm> componentEditFormOpening;

		private Action<GroupEditForm> groupEditFormOpening;

		private Action<NodeCommentsForm> nodeCommentsFormOpening;

		/// <summary>
		/// When false, AddLockViewMenuItems adds nothing, so the lock, unlock and permission
		/// callbacks are never reached from the menu.
		/// </summary>
		private bool lockMenuEnabled;

		/// <summary>
		/// Invoked without a null check whenever the lock menu is enabled and the selection is a
		/// group or empty, and again on a lock click, so it must be set whenever LockMenuEnabled is
		/// true.
		/// </summary>
		private Func<bool> unlockPermission;

		private Action lockViewAction;

		private Action unlockViewAction;

		public bool LockMenuEnabled
		{
			get
			{
				return lockMenuEnabled;
			}
			set
			{
				lockMenuEnabled = value;
			}
		}

		public Func<bool> UnlockPermission
		{
			get
			{
				return unlockPermission;
			}
			set
			{
				unlockPermission = value;
			}
		}

		public Action LockViewAction
		{
			get
			{
				return lockViewAction;
			}
			set
			{
				lockViewAction = value;
			}
		}

		public Action UnlockViewAction
		{
			get
			{
				return unlockViewAction;
			}
			set
			{
				unlockViewAction = value;
			}
		}

		/// <summary>
		/// Each event accessor reads the delegate field, builds a combined or reduced delegate, and
		/// publishes it with CompareExchange. If another thread changed the field in between, the
		/// exchange returns the newer value and the loop retries on it, so concurrent subscriptions
		/// are not lost.
		/// </summary>
		public event ContextMenuOpeningHandler ContextMenuOpening
		{
			add
			{
				ContextMenuOpeningHandler current = contextMenuOpening;
				ContextMenuOpeningHandler previous;
				do
				{
					previous = current;
					ContextMenuOpeningHandler combined = (ContextMenuOpeningHandler)Delegate.Combine(previous, value);
					current = System.Threading.Interlocked.CompareExchange(ref contextMenuOpening, combined, previous);
				}
				while (current != previous);
			}
			remove
			{
				ContextMenuOpeningHandler current = contextMenuOpening;
				ContextMenuOpeningHandler previous;
				do
				{
					previous = current;
					ContextMenuOpeningHandler combined = (ContextMenuOpeningHandler)Delegate.Remove(previous, value);
					current = System.Threading.Interlocked.CompareExchange(ref contextMenuOpening, combined, previous);
				}
				while (current != previous);
			}
		}

		public event Action<ComponentModelEditForm> ComponentEditFormOpening
		{
			add
			{
				Action<ComponentModelEditForm> action = componentEditFormOpening;
				Action<ComponentModelEditForm> action2;
				do
				{
					action2 = action;
					Action<ComponentModelEditForm> value2 = (Action<ComponentModelEditForm>)Delegate.Combine(action2, value);
					action = System.Threading.Interlocked.CompareExchange(ref componentEditFormOpening, value2, action2);
				}
				while (action != action2);
			}
			remove
			{
				Action<ComponentModelEditForm> action = componentEditFormOpening;
				Action<ComponentModelEditForm> action2;
				do
				{
					action2 = action;
					Action<ComponentModelEditForm> value2 = (Action<ComponentModelEditForm>)Delegate.Remove(action2, value);
					action = System.Threading.Interlocked.CompareExchange(ref componentEditFormOpening, value2, action2);
				}
				while (action != action2);
			}
		}

		public event Action<GroupEditForm> GroupEditFormOpening
		{
			add
			{
				Action<GroupEditForm> action = groupEditFormOpening;
				Action<GroupEditForm> action2;
				do
				{
					action2 = action;
					Action<GroupEditForm> value2 = (Action<GroupEditForm>)Delegate.Combine(action2, value);
					action = System.Threading.Interlocked.CompareExchange(ref groupEditFormOpening, value2, action2);
				}
				while (action != action2);
			}
			remove
			{
				Action<GroupEditForm> action = groupEditFormOpening;
				Action<GroupEditForm> action2;
				do
				{
					action2 = action;
					Action<GroupEditForm> value2 = (Action<GroupEditForm>)Delegate.Remove(action2, value);
					action = System.Threading.Interlocked.CompareExchange(ref groupEditFormOpening, value2, action2);
				}
				while (action != action2);
			}
		}

		public event Action<NodeCommentsForm> NodeCommentsFormOpening
		{
			add
			{
				Action<NodeCommentsForm> action = nodeCommentsFormOpening;
				Action<NodeCommentsForm> action2;
				do
				{
					action2 = action;
					Action<NodeCommentsForm> value2 = (Action<NodeCommentsForm>)Delegate.Combine(action2, value);
					action = System.Threading.Interlocked.CompareExchange(ref nodeCommentsFormOpening, value2, action2);
				}
				while (action != action2);
			}
			remove
			{
				Action<NodeCommentsForm> action = nodeCommentsFormOpening;
				Action<NodeCommentsForm> action2;
				do
				{
					action2 = action;
					Action<NodeCommentsForm> value2 = (Action<NodeCommentsForm>)Delegate.Remove(action2, value);
					action = System.Threading.Interlocked.CompareExchange(ref nodeCommentsFormOpening, value2, action2);
				}
				while (action != action2);
			}
		}

		/// <summary>
		/// All behaviour comes from the base viewer; this class only adds menu and dialog handling
		/// on top of the controller passed here.
		/// </summary>
		public NodeGraphControl(DocumentController controller, LayoutSettings layoutSettings, RenderSettings renderSettings)
			: base(controller, layoutSettings, renderSettings)
		{
		}

		public void AlignNodes()
		{
			((LayoutController)controller).AlignSelection();
		}

		public void SpaceNodesEvenly()
		{
			((LayoutController)controller).SpaceSelection();
		}

		/// <summary>
		/// position is the diagram-space click point stored in the menu item's Tag, and it is
		/// forwarded to FitGroupToItems together with the selected items.
		/// </summary>
		public void CreateGroup(Vector2 position)
		{
			// Stays null when the selection is neither an ItemCollection nor a DiagramItemBase,
			// for example when nothing is selected, and is then passed on as null.
			List<DiagramItemBase> list = null;
			IDiagramItem selection = ((DiagramModel2)controller).Selection;
			if (selection is ItemCollection)
			{
				ItemCollection collection = selection as ItemCollection;
				list = collection.Items.ToList();
			}
			else if (((DiagramModel2)controller).Selection is DiagramItemBase)
			{
				List<DiagramItemBase> list2 = new List<DiagramItemBase>();
				list2.Add(selection as DiagramItemBase);
				list = list2;
			}
			// The group gets a label that is unique within the current board and a default colour
			// before the dialog opens, so the form starts with usable defaults.
			GroupItem newGroup = new GroupItem
			{
				Label = GroupName.Unique(((DocumentEditor)controller).CurrentBoard),
				Color = GroupColor.Default()
			};
			GroupItem group = newGroup;
			GroupEditForm groupEditForm = new GroupEditForm(group, GroupEditForm.GroupEditMode.Create);
			Action<GroupEditForm> action = groupEditFormOpening;
			action?.Invoke(groupEditForm);
			DialogResult dialogResult = groupEditForm.ShowDialog(this);
			// Only on OK are the form values copied into the group and the group fitted. On any
			// other result the new group is simply dropped and the controller never sees it.
			if (dialogResult == DialogResult.OK)
			{
				group.Label = groupEditForm.GroupName;
				group.Title = groupEditForm.GroupComments;
				group.Color = groupEditForm.GroupColor;
				((ViewController)controller).FitGroupToItems(group, position, list);
			}
		}

		/// <summary>
		/// Creates a component from the selection. It is called with the edit form shown from the
		/// menu, and callers may pass false to skip the form and add the items straight away.
		/// </summary>
		public void CreateComponent(bool showEditForm = true)
		{
			List<DiagramItemBase> list = new List<DiagramItemBase>();
			IDiagramItem selection = ((DiagramModel2)controller).Selection;
			// The selection must be a single NodeItem or an ItemCollection. Anything else fails at
			// the cast, or when Items is read.
			if (selection is NodeItem)
			{
				list.Add((NodeItem)selection);
			}
			else
			{
				list.AddRange(((ItemCollection)selection).Items);
			}
			// If the controller rejects these items, a warning box is shown and no component is
			// created.
			if (!((ViewController)controller).CanGroup(list))
			{
				EventBus.Resolve<IMessageBoxService>().Show(ParentForm, CursorResources.NotPossibleToCreateComponent, CursorResources.ComponentCreation, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			// The component is created before the form opens. A non-OK result returns before
			// AddToGroup, so the selected items are not moved into it.
			NodeModel component = ((ViewController)controller).CreateGroup(CursorResources.NewComponent, list);
			if (showEditForm)
			{
				ComponentModelEditForm componentModelEditForm = new ComponentModelEditForm(component, ComponentModelEditForm.EditMode.Create, controller.GetTargets(DocumentController.TargetScope.SwitchWithWires), controller.MaxItems, renderSettings.ColorPalette, allowRevert: false);
				Action<ComponentModelEditForm> action = componentEditFormOpening;
				action?.Invoke(componentModelEditForm);
				if (componentModelEditForm.ShowDialog(this) != DialogResult.OK)
				{
					return;
				}
			}
			((ViewController)controller).AddToGroup(component, list);
		}

		/// <summary>
		/// Menu sections are added in a fixed order: lock and unlock entries, then align and space,
		/// then node rename and comment, then group entries and create component. Subscribers see
		/// the finished list last.
		/// </summary>
		protected virtual void ShowContextMenu(Point location)
		{
			ContextMenuStrip contextMenuStrip = new ContextMenuStrip();
			IDiagramItem selection = ((DiagramModel2)controller).Selection;
			AddLockViewMenuItems(contextMenuStrip, selection);
			bool flag = ((LayoutController)controller).CanAlign();
			bool flag2 = ((LayoutController)controller).CanSpace();
			if (flag || flag2)
			{
				if (flag)
				{
					ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem(CursorResources.AlignNodes);
					toolStripMenuItem.Click += OnAlignNodesClick;
					contextMenuStrip.Items.Add(toolStripMenuItem);
				}
				if (flag2)
				{
					ToolStripMenuItem toolStripMenuItem2 = new ToolStripMenuItem(CursorResources.SpaceNodesEvenly);
					toolStripMenuItem2.Click += OnSpaceNodesEvenlyClick;
					contextMenuStrip.Items.Add(toolStripMenuItem2);
				}
			}
			if (selection is NodeItem)
			{
				NodeItem node = (NodeItem)selection;
				ToolStripMenuItem toolStripMenuItem3 = new ToolStripMenuItem(CursorResources.RenameEntry, null, OnRenameNodeClick)
				{
					Tag = node
				};
				contextMenuStrip.Items.Add(toolStripMenuItem3);
				// The same comments form opens either way; only the entry text changes, depending
				// on whether the node already has a title.
				string text = ((!string.IsNullOrEmpty(node.Title)) ? CursorResources.EditCommentEntry : CursorResources.AddCommentEntry);
				ToolStripMenuItem toolStripMenuItem4 = new ToolStripMenuItem(text, null, OnEditCommentClick)
				{
					Tag = node
				};
				contextMenuStrip.Items.Add(toolStripMenuItem4);
				contextMenuStrip.Items.Add(new ToolStripSeparator());
			}
			// The inverse viewport turns the control-space click into diagram coordinates; the new
			// group position and the subscribers both use this value.
			Vector2 localPosition = inverseViewport.TransformPoint(new Vector2(location));
			// Group entries depend on anchorItem from the base viewer, not on the selection. A
			// selected node can therefore still offer "create group" when the anchor is not a
			// group.
			AddGroupMenuItems(contextMenuStrip, anchorItem, selection, localPosition);
			if (((ViewController)controller).HasNodes)
			{
				ToolStripMenuItem value = new ToolStripMenuItem(CursorResources.CreateComponent, null, OnCreateComponentClick);
				contextMenuStrip.Items.Add(value);
			}
			if (selection is NodeItem)
			{
				contextMenuStrip.Items.Add(new ToolStripSeparator());
			}
			// Handlers run after all built-in entries exist, so they can append, remove or reorder
			// items.
			ContextMenuOpeningHandler handler = contextMenuOpening;
			handler?.Invoke(contextMenuStrip, location, localPosition);
			// An empty menu is never shown, whatever subscribers removed.
			if (contextMenuStrip.Items.Count > 0)
			{
				contextMenuStrip.Show(this, location);
			}
		}

		/// <summary>
		/// Both the rename and the comment entries end here. They differ only in which field the
		/// form focuses on.
		/// </summary>
		protected void OpenNodeComments(NodeItem node, NodeCommentsForm.NodeCommentsFocus visibility)
		{
			NodeCommentsForm nodeCommentsForm = new NodeCommentsForm(controller, node, visibility);
			Action<NodeCommentsForm> action = nodeCommentsFormOpening;
			action?.Invoke(nodeCommentsForm);
			nodeCommentsForm.ShowDialog(this);
		}

		private void OnRenameNodeClick(object sender, EventArgs e)
		{
			// The node was stored in Tag when the menu was built, so the handler acts on the node
			// that was selected at that moment.
			NodeItem node = (sender as ToolStripMenuItem).Tag as NodeItem;
			OpenNodeComments(node, NodeCommentsForm.NodeCommentsFocus.Name);
		}

		private void OnEditCommentClick(object sender, EventArgs e)
		{
			NodeItem node = (sender as ToolStripMenuItem).Tag as NodeItem;
			OpenNodeComments(node, NodeCommentsForm.NodeCommentsFocus.Comment);
		}

		/// <summary>
		/// A non-group anchor yields only the create-group entry, tagged with the diagram-space
		/// position. A group anchor yields an edit entry and either a disable or an enable entry,
		/// chosen by IsVisible.
		/// </summary>
		private void AddGroupMenuItems(ContextMenuStrip contextMenu, IDiagramItem item, object selectedItem, Vector2 position)
		{
			if (!(item is GroupItem))
			{
				string text = CursorResources.CreateGroupText;
				ToolStripMenuItem value = new ToolStripMenuItem(text, null, OnCreateGroupClick)
				{
					Tag = position
				};
				contextMenu.Items.Add(value);
				return;
			}
			string text2 = CursorResources.EditGroupSettings;
			// The closure captures this call's item, so the edit applies to the group that was
			// anchored when the menu opened.
			EventHandler value2 = delegate
			{
				EditGroup(item);
			};
			ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem(text2, null, value2);
			contextMenu.Items.Add(toolStripMenuItem);
			GroupItem group = item as GroupItem;
			ToolStripMenuItem value3 = (group.IsVisible ? new ToolStripMenuItem(CursorResources.DisableGroupEntry, null, OnDisableGroupClick) : new ToolStripMenuItem(CursorResources.EnableGroupEntry, null, OnEnableGroupClick));
			contextMenu.Items.Add(value3);
		}

		/// <summary>
		/// For a node, the entry is unlock if it is already locked and lock otherwise. For a group
		/// or an empty selection, unlock appears only when UnlockPermission returns true.
		/// </summary>
		private void AddLockViewMenuItems(ContextMenuStrip contextMenu, IDiagramItem item)
		{
			if (LockMenuEnabled)
			{
				NodeItem node = item as NodeItem;
				if (node != null)
				{
					if (node.IsLocked)
					{
						contextMenu.Items.Add(new ToolStripMenuItem(CursorResources.UnlockView, null, OnUnlockViewClick));
					}
					else
					{
						contextMenu.Items.Add(new ToolStripMenuItem(CursorResources.LockViewToNode, null, OnLockViewClick));
					}
					contextMenu.Items.Add(new ToolStripSeparator());
				}
				else if (item is GroupItem || item == null)
				{
					if (UnlockPermission.Invoke())
					{
						contextMenu.Items.Add(new ToolStripMenuItem(CursorResources.UnlockView, null, OnUnlockViewClick));
						contextMenu.Items.Add(new ToolStripSeparator());
					}
				}
			}
		}

		private void OnCreateGroupClick(object sender, EventArgs e)
		{
			ToolStripMenuItem toolStripMenuItem = sender as ToolStripMenuItem;
			// The Tag holds the Vector2 set in AddGroupMenuItems; the cast fails if another value
			// is stored there.
			Vector2 position = (Vector2)toolStripMenuItem.Tag;
			CreateGroup(position);
		}

		/// <summary>
		/// The item must be a GroupItem; only the edit entry built for a group anchor calls this.
		/// </summary>
		private void EditGroup(IDiagramItem item)
		{
			GroupItem group = (GroupItem)item;
			GroupEditForm groupEditForm = new GroupEditForm(group, GroupEditForm.GroupEditMode.Edit);
			Action<GroupEditForm> action = groupEditFormOpening;
			action?.Invoke(groupEditForm);
			DialogResult dialogResult = groupEditForm.ShowDialog(this);
			// Unlike CreateGroup, edits are committed through SetGroupLabel rather than written
			// onto the group directly, and only when OK is chosen.
			if (dialogResult == DialogResult.OK)
			{
				((ViewController)controller).SetGroupLabel(group, groupEditForm.GroupName, groupEditForm.GroupComments, groupEditForm.GroupColor);
			}
		}

		/// <summary>
		/// anchorItem is read when the entry is clicked, not when the menu was built, so it must
		/// still be the group at that time.
		/// </summary>
		private void OnEnableGroupClick(object sender, EventArgs e)
		{
			GroupItem group = (GroupItem)anchorItem;
			((NodeEditor)controller).Select(group);
		}

		private void OnDisableGroupClick(object sender, EventArgs e)
		{
			GroupItem group = (GroupItem)anchorItem;
			((NodeEditor)controller).Deselect(group);
		}

		private void OnUnlockViewClick(object sender, EventArgs e)
		{
			UnlockViewAction();
		}

		/// <summary>
		/// If unlocking is permitted, the current lock is released first, so LockViewAction always
		/// runs after UnlockViewAction in that case.
		/// </summary>
		private void OnLockViewClick(object sender, EventArgs e)
		{
			if (UnlockPermission())
			{
				UnlockViewAction();
			}
			LockViewAction();
		}

		private void OnAlignNodesClick(object sender, EventArgs e)
		{
			AlignNodes();
		}

		private void OnSpaceNodesEvenlyClick(object sender, EventArgs e)
		{
			SpaceNodesEvenly();
		}

		private void OnCreateComponentClick(object sender, EventArgs e)
		{
			CreateComponent();
		}
	}
}
