/*
 * Keeps named countdown timers in a single scene-persistent component, saves them as XML in
 * PlayerPrefs, and polls them to fire OnTimer. The first read of Instance creates a "Timers"
 * GameObject. Its Awake keeps that object across scene loads and calls Init, which loads the saved
 * list once. AddTimer stores a timer with an absolute wall-clock deadline and saves the list.
 * About twice a second, Update marks expired timers ended, invokes OnTimer once for each, then
 * deletes timers that RemoveTimer flagged and saves again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Text;
using System.IO;

public class Timer : MonoBehaviour
{
    private bool init = false;
    /// <summary>
    /// Absolute time in seconds before which Update skips all work; starting at 0 makes the first
    /// Update check at once.
    /// </summary>
    private double nextCheckTime = 0;
    private static Action<timer> rv;

    [SerializeField]
    private List<timer> timers = new List<timer>();

    [SelectionBase]
    public class timer
    {
        [SerializeField]
        public string id;
        [SerializeField]
        public double time;
        [SerializeField]
        public bool isEnded;
        [SerializeField]
        public bool isRemoved;
        private timer() { }
        public timer(string id, int seconds)
        {
            this.id = id;
            // The deadline is the current local time, taken as total seconds from DateTime ticks,
            // plus the delay. Because it is a wall-clock value and not game time, a saved timer
            // keeps counting while the app is closed.
            this.time = TimeSpan.FromTicks(DateTime.Now.Ticks).TotalSeconds + seconds;
        }
        public void remove()
        {
            // Clearing the id stops GetTimer, RemoveTimer and AddTimer's duplicate check from
            // matching this entry, so the same id can be added again before Update deletes it.
            this.id = string.Empty;
            this.isRemoved = true;
        }
        public int GetSeconds()
        {
            // Remaining whole seconds, truncated toward zero; it is negative after the deadline,
            // e.g. 1.7 s past gives -1.
            return (int)(this.time - TimeSpan.FromTicks(DateTime.Now.Ticks).TotalSeconds);
        }
    }

    /// <summary>
    /// The default is an empty handler so Update can invoke it without a null check; assigning null
    /// would make Update throw when a timer expires.
    /// </summary>
    public Action<timer> OnTimer = (a) =>
    {
        
    };

    public static Timer Instance
    {
        get
        {
            if (Instance_ == null)
            {
                var timersObject = new GameObject("Timers");
                // AddComponent runs Awake at once on this active object, so the list is already
                // loaded when Instance_ is assigned.
                var instance = timersObject.AddComponent<Timer>();
                Instance_ = instance.GetComponent<Timer>();
            }
            return Instance_;
        }
    }

    private static Timer Instance_ = null;

    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
        this.Init();
    }

    void OnDestroy()
    {
        this.Close();
    }


    public void Init()
    {
        if (!this.init)
        {
            this.init = true;
            // Close only clears the flag, so a later Init reloads from PlayerPrefs and replaces
            // the in-memory list.
            this.LoadList();
        }
    }
    public void Close()
    {
        if (this.init)
        {
            this.init = false;
        }
    }

    public timer AddTimer(string id, int seconds)
    {
        timer NewTimer = null;
        lock (this.timers)
        {
            var exists = false;
            foreach (var item in this.timers)
            {
                if (item.id == id)
                {
                    exists = true;
                }
            }
            // For a duplicate id nothing is added and the method returns null.
            if (!exists)
            {
                NewTimer = new timer(id, seconds);
                this.timers.Add(NewTimer);
                this.SaveList();

            }
        }
        return NewTimer;
    }
    private void LoadList()
    {
        lock (this.timers)
        {
            var saved = PlayerPrefs.GetString("TimersListBinary");
            // GetString returns an empty string when the key is missing, which keeps the current
            // list.
            if (saved.Length > 0)
            {
                var ser = new XmlSerializer(typeof(List<timer>));
                var reader = new System.Xml.XmlTextReader(new StringReader(saved));
                // With no resolver, the reader fetches no external DTDs or entities while parsing.
                reader.XmlResolver = null;
                this.timers = ser.Deserialize(reader) as List<timer>;
            }
            this.SaveList();
        }
    }

    private void SaveList()
    {
        lock (this.timers)
        {
            var ser = new XmlSerializer(typeof(List<timer>));
            var writer = new StringWriter();
            ser.Serialize(writer, this.timers);

            PlayerPrefs.SetString("TimersListBinary", writer.ToString());
        }
    }
    
    void Update()
    {
        if (nextCheckTime <= TimeSpan.FromTicks(DateTime.Now.Ticks).TotalSeconds)
        {
            if (init)
            {
                lock (this.timers)
                {
                    foreach (var item in this.timers)
                    {
                        // isEnded is saved with the timer, so each timer fires once even across
                        // restarts; a deadline that passed while the app was closed fires on the
                        // first check after loading.
                        if (item.time <= TimeSpan.FromTicks(DateTime.Now.Ticks).TotalSeconds && !item.isEnded)
                        {
                            item.isEnded = true;
                            // Handlers run inside this enumeration, so adding to the list here
                            // (AddTimer) would throw; RemoveTimer only sets a flag and is fine.
                            OnTimer(item);
                        }
                    }
                    nextCheckTime = TimeSpan.FromTicks(DateTime.Now.Ticks).TotalSeconds + 0.5;
                }
            }
            lock (this.timers)
            {
                // Iterating backwards keeps RemoveAt from shifting entries that are still to be
                // visited.
                for (int i = this.timers.Count - 1; i >= 0; --i)
                {
                    if (this.timers[i].isRemoved)
                    {
                        this.timers.RemoveAt(i);
                    }
                }
                this.SaveList();
            }
        }
    }
    public timer GetTimer(string id)
    {
        timer found = null;
        // There is no lock here, and when ids repeat the last match wins; null means no timer has
        // this id.
        foreach (var item in this.timers)
        {
            if (item.id == id)
            {
                found = item;
            }
        }
        return found;
    }
    public void RemoveTimer(string id)
    {
        lock (this.timers)
        {
            timer found = null;
            foreach (var item in this.timers)
            {
                if (item.id == id)
                {
                    found = item;
                }
            }
            if (found != null)
            {
                found.remove();
            }
        }
    }
    public List<timer> GetTimers()
    {
        // Returns the live list, not a copy, so callers share the list that Update iterates.
        return this.timers;
    }
}
