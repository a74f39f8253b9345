/*
 * Holds one localized text row in three languages. Init swaps a fixed title string in each
 * language and turns literal backslash-n into real newlines.
 */
using UnityEngine;

public class LanguageData
{
	public int no;
	public string korean;
	public string english;
	public string japanese;

	public void Init ()
	{
		this.korean = this.korean.Replace ("드래고니카", "드래곤사가").Replace ("\\n", "\n");
		this.english = this.english.Replace ("Dragonica", "Dragon Saga").Replace ("\\n", "\n");
		this.japanese = this.japanese.Replace ("ドラゴニカ", "ドラゴンサガ").Replace ("\\n", "\n");
	}
}
