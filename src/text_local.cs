/*
 * Writes the prefix, the localized string for local_id and the suffix into any TextMesh or UI Text
 * on this object. It rewrites them whenever loc.default_language changes, which is polled each
 * frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class text_local:MonoBehaviour
{
	public string local_id;
	private SystemLanguage lang;
	public string addBeforeText;
	public string addAfterText;

	void Start ()
	{
		// Converts typed backslash-n sequences from the inspector into real newlines, once, before
		// the first write.
		if (addAfterText != null) {
			addAfterText = addAfterText.Replace ("\\n", "\n");
		}
		if (addBeforeText != null) {
			addBeforeText = addBeforeText.Replace ("\\n", "\n");
		}

		if (GetComponent<TextMesh> () != null) {
			GetComponent<TextMesh> ().text = addBeforeText+loc.get (local_id)+addAfterText;
		}
		if (GetComponent<Text> () != null) {
			GetComponent<Text> ().text = addBeforeText+loc.get (local_id)+addAfterText;
		}
		lang = loc.default_language;
		
	}

	void Update ()
	{
		// lang holds the language last drawn, so the text is rebuilt only on a change.
		if (loc.default_language != lang) {
			lang = loc.default_language;
			if (GetComponent<TextMesh> () != null) {
				GetComponent<TextMesh> ().text = addBeforeText+loc.get (local_id)+addAfterText;
			}
			if (GetComponent<Text> () != null) {
				GetComponent<Text> ().text = addBeforeText+loc.get (local_id)+addAfterText;
			}
		}
		
	}
}
