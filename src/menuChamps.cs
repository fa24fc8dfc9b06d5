/*
 * Sets the lock state of the entries in ids from the server's reply for mt.champIDOpen. An id of 0
 * opens every entry; any other id opens only the entry with that id and closes the rest.
 */
using UnityEngine;

[System.Serializable]
public class menuChamps : MonoBehaviour {
   public openChamp[] ids;

	// Use this for initialization
	void Start () {
	    if (mt.fox != null)
        {
            mt.fox.OnGetScore += OnGetScore;
            fox.GetScoreChamp(mt.champIDOpen);
        }	    
	}

    void OnGetScore(Sfs2X.Entities.Data.SFSObject res)
    {
        // The handler removes itself, so only the first reply is applied.
        mt.fox.OnGetScore -= OnGetScore;
        var memberChampId = res.GetInt("id");
        if (memberChampId == 0)
        {
            foreach(var openChampT in ids)
                openChampT.isOpenChamp = true;
        }
        else
        {
            foreach (var openChampT in ids)
            {
                openChampT.isCloseChamp = true;
                openChampT.isOpenChamp = false;
                if (openChampT.id == memberChampId)
                {
                    openChampT.isOpenChamp = true;
                    openChampT.isCloseChamp = false;
                }
            }            
        }
    }	
	// Update is called once per frame
	void Update () {
	    
	}
}
