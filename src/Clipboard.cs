/*
 * Reads and writes the system clipboard through a temporary TextEditor.
 */
using UnityEngine;

public static class Clipboard
{
	public static string Text
	{
		get
		{
			TextEditor tEditor = new TextEditor();
			tEditor.Paste();
			return tEditor.text;
		}
		set
		{
			// A null or empty value leaves the clipboard unchanged.
			if (string.IsNullOrEmpty(value))
				return;

			TextEditor tEditor = new TextEditor();
			tEditor.text = value;
			tEditor.SelectAll();
			tEditor.Copy();
		}
	}
}
