/*
 * Places one piece at one of 18 formation slots read from the positions XML resource for its
 * tagID. Player1 pieces use the slot as is, and other pieces use it negated, mirrored through the
 * origin. Awake takes the slot from pos_selected, and every placement copies the result into
 * id_stream.pos. BackUP, driven by its flags, can also write the slots back out as XML.
 */
using UnityEngine;
using System.Xml;
using System.IO;
using System.Globalization;


public class manager_position : MonoBehaviour {

      public Vector2[] pos;
      public Vector2 myPos;
      public string tagID;

      public int cp;
      public bool saveToTag;
      public bool save;
      public bool setPos;

      float t;

      void Awake()
      {
            // The array must exist before Load fills it; a slot number of 18 or more in the XML
            // would throw.
            pos = new Vector2[18];
            Load();
            cp = PlayerPrefs.GetInt("pos_selected");
            if(GetComponent<fishka>().player == mt.eplayer.player1)
            SetPos(cp);
            else
            SetReverPos(cp);
            GetComponent<id_stream>().pos = transform.localPosition;
      }

      void Update () {
      }
      public void SetPos(int ipos)
      {
            // An index outside 0 to 17 leaves the piece where it is, but id_stream.pos is still
            // synced.
            if(ipos<18 && ipos> -1)
            {
                  transform.localPosition = pos[ipos];
            }

            GetComponent<id_stream>().pos = transform.localPosition;
      }
      public void SetReverPos(int ipos)
      {
            if (ipos < 18 && ipos> -1)
            {
                  // Mirrors through the origin: slot (2, -1.5) puts the piece at (-2, 1.5).
                  transform.localPosition = pos[ipos]*-1;
            }
            GetComponent<id_stream>().pos = transform.localPosition;
      }
      void Load()
      {
            string s = Resources.Load<TextAsset>("positions").ToString();
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(s);
            XmlTextReader r = new XmlTextReader(new StringReader(s));
            r.XmlResolver = null;
            // Walks every node, taking pos elements whose id matches tagID; the invariant culture
            // lets "1.5" parse the same whatever the device's locale.
            while(r.Read())
            {
                  if(r.Name == "pos")
                  {
                        string ID = r.GetAttribute("id");
                        if(ID==tagID)
                        {
                        int slot = int.Parse(r.GetAttribute("pos"));
                        Vector2 newPos = new Vector2(float.Parse(r.GetAttribute("x"), CultureInfo.InvariantCulture), float.Parse(r.GetAttribute("y"), CultureInfo.InvariantCulture));
                        pos[slot] = newPos;
                  }

                  }
            }

           

      }
      void BackUP()
      {

            if (setPos)
            {
                  SetPos(cp);
                  setPos = false;
            }
            if (saveToTag)
            {
                  pos[cp] = transform.localPosition;
                  saveToTag = false;
            }
            if (save)
            {
                  int i = 0;
                  mt.pos = string.Empty;
                  foreach (Vector2 p in pos)
                  {
                        // Writes one pos element per slot, in the same attribute layout and
                        // culture that Load reads.
                        mt.pos += "<pos id=\"" + tagID + "\" pos=\"" + i + "\" x=\"" + pos[i].x.ToString(CultureInfo.InvariantCulture) + "\" y=\"" + pos[i].y.ToString(CultureInfo.InvariantCulture) + "\"/>\n";

                        i++;
                  }
                  File.AppendAllText("Assets/Resources/positions.xml", "<positions>\n" + mt.pos + "</positions>");
                  save = false;
            }
      }
      }
