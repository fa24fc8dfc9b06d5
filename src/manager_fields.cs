/*
 * Shows the field whose index is saved under field_selected, keeping the default sprite when that
 * index is not below the array length.
 */
using UnityEngine;

public class manager_fields : MonoBehaviour {

      public SpriteRenderer background;
      public Sprite[] fields;

	void Start () {
            int field = PlayerPrefs.GetInt("field_selected");
            if(field<fields.Length &&fields.Length>0)
            {
            background.sprite = fields[field];
            }
	}
	
	void Update () {
		
	}
}
