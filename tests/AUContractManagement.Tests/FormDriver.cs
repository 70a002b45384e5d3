using System;
using System.Reflection;
using System.Windows.Forms;

namespace BelneLia.AUContractManagement.Tests
{
	/// <summary>
	/// Drives the program's windows as a user would: reads their controls, clicks their buttons
	/// and menu items, and answers the modal dialogs they open.
	/// </summary>
	internal static class FormDriver
	{
		private const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

		public static T Get<T>(object owner, string field)
		{
			return (T)owner.GetType().GetField(field, Members).GetValue(owner);
		}

		public static void Click(object owner, string field)
		{
			object control = Get<object>(owner, field);
			if (control is MenuItem)
				((MenuItem)control).PerformClick();
			else
				((Button)control).PerformClick();
		}

		/// <summary>
		/// The node at the path of texts from a root of the tree.
		/// </summary>
		public static TreeNode Node(Form1 form, params string[] path)
		{
			TreeNodeCollection nodes = Get<TreeView>(form, "treeView1").Nodes;
			TreeNode node = null;
			foreach (string text in path)
			{
				node = null;
				foreach (TreeNode child in nodes)
				{
					if (child.Text == text)
						node = child;
				}
				if (node == null)
					return null;
				nodes = node.Nodes;
			}
			return node;
		}

		public static void Select(Form1 form, params string[] path)
		{
			Get<TreeView>(form, "treeView1").SelectedNode = Node(form, path);
		}

		/// <summary>
		/// The dialogs answered and still shown; a dialog still closing is not answered twice,
		/// one shown again (a file dialog's form is reused) is.
		/// </summary>
		private static readonly System.Collections.ArrayList s_Answered = new System.Collections.ArrayList();

		/// <summary>
		/// When the next modal dialog opens, lets fill set its fields (or queue the answer to a
		/// dialog that follows), then clicks its button with the given text.
		/// </summary>
		public static void Answer(string button, Action<Form> fill = null)
		{
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				foreach (Form dialog in Application.OpenForms)
				{
					if (!dialog.Modal || !dialog.Visible || s_Answered.Contains(dialog))
						continue;
					timer.Stop();
					s_Answered.Add(dialog);
					dialog.VisibleChanged += delegate { if (!dialog.Visible) s_Answered.Remove(dialog); };
					if (fill != null)
						fill(dialog);
					FindControl<Button>(dialog, delegate(Button b) { return b.Text.Replace("&", "") == button; }).PerformClick();
					return;
				}
			};
			timer.Start();
		}

		/// <summary>
		/// Answers a file dialog with the path.
		/// </summary>
		public static Action<Form> FileName(string path, Action<Form> next = null)
		{
			return delegate(Form dialog)
			{
				// the file name box is the one combo box that can be typed in
				FindControl<ComboBox>(dialog, delegate(ComboBox c) { return c.DropDownStyle == ComboBoxStyle.DropDown; }).Text = path;
				if (next != null)
					next(dialog);
			};
		}

		/// <summary>
		/// The first control of the type inside parent that matches.
		/// </summary>
		public static T FindControl<T>(Control parent, Predicate<T> match) where T : Control
		{
			foreach (Control control in parent.Controls)
			{
				if (control is T && match((T)control))
					return (T)control;
				T inner = FindControl<T>(control, match);
				if (inner != null)
					return inner;
			}
			return null;
		}
	}
}
