/*
 * Keeps one persistent SmartFox client connection for the game and routes all traffic through
 * static members, so any scene can send requests. Start builds the config, and Connection wires
 * the event handlers and connects. A successful connection logs in with stored credentials, and
 * login then pulls save data, flushes queued gem changes and fetches the gem count. Server replies
 * arrive as extension responses and are dispatched by command name in onExensionResponse, which
 * updates the mt fields and fires the public Action callbacks. Save-data and gem changes are
 * queued and persisted to PlayerPrefs as XML; FixedUpdate sends the head of the save queue and
 * resends it every 60 seconds until the server confirms its packID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Invitation;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;
using Sfs2X.Requests.Game;
using Sfs2X.Util;
using UnityEngine.UI;

using System.Xml;
using System.Xml.Serialization;
using System.IO;

using com.playGenesis.VkUnityPlugin;

/// <summary>
/// Lives across scene loads and is the only place the client is created, so every static request
/// method depends on an instance of this component having run Start.
/// </summary>
public class fox : MonoBehaviour
{
    /// <summary>
    /// The single client instance. Connection replaces it with a new object on each call, so a
    /// reference copied elsewhere would point at a discarded client.
    /// </summary>
    static SmartFox smartFox;
    /// <summary>
    /// Zone name, fixed in Start, copied into cfg and passed to every LoginRequest.
    /// </summary>
    public static string zone;
    /// <summary>
    /// Host from the Inspector. It becomes cfg.Host unless Connection overrides it.
    /// </summary>
    public string server;
    public static string userName;
    public static string roomName;
    /// <summary>
    /// Match object that receives incoming packets and room status. It is set through SetStream, or
    /// found and cached in OnUserExitRoom.
    /// </summary>
    public static streaming stream;
    /// <summary>
    /// Last nonzero layer given to RandGame. It is reused when RandGame gets 0, and by
    /// RepeatRandGame after a join error.
    /// </summary>
    public static int oldlayer;
    /// <summary>
    /// Reset to 0 whenever a new match search or invite game starts.
    /// </summary>
    public static int conCount;
    /// <summary>
    /// Time.time when the last ping went out; the ping response subtracts it to get the round-trip
    /// time.
    /// </summary>
    float pingTime;

    public Text pingText;
    public Text roomText;

    /// <summary>
    /// Room state from the createdRoom response. Join reacts only to "found" or "create".
    /// </summary>
    public static string state;

    /// <summary>
    /// Ids of recently received packets, used to drop duplicates. The list is trimmed back to 25
    /// entries and cleared when RandGame starts a new search.
    /// </summary>
    public static List<int> packIds;
    public static List<string> spacks;
    /// <summary>
    /// Outgoing packet counter. Send stamps each message with it and increments it afterwards, so
    /// receivers can spot repeats.
    /// </summary>
    public static int packId;

    /// <summary>
    /// Set by the connection handlers. Ping sends only while this, isLogin and mt.online are all
    /// true.
    /// </summary>
    public static bool isConnnected;
    /// <summary>
    /// Becomes true on the first login event. A later login event finds it already true and reloads
    /// the player's own info.
    /// </summary>
    public static bool isLogin;
    /// <summary>
    /// Set once the server's getAll save data has been applied. FixedUpdate replays the save queue
    /// only after this is true.
    /// </summary>
    public static bool isLoginLoad;

    /// <summary>
    /// Filled by getUsers and getUsersOnline responses. Each response clears it first, so it holds
    /// only the latest list.
    /// </summary>
    public static List<Users> UserList;

    /// <summary>
    /// Copied from the Inspector flag isForecGuest in Start.
    /// </summary>
    public static bool forceGuest;
    public bool isForecGuest;

    /// <summary>
    /// Connection settings shared by every reconnect. Connection may replace Host before each
    /// connect.
    /// </summary>
    public static Sfs2X.Util.ConfigData cfg;

    //Автовход
    public static bool isLoginUser;
    public static string loginUser;
    public static string passUser;

    /// <summary>
    /// Room name of the current invitation. It is set when sending an invite or when one arrives,
    /// and passed to InviteGame on accept.
    /// </summary>
    public static string inviteID;
    public static string friendinviteID;
    /// <summary>
    /// Invite room name this client generated itself in SendInvite.
    /// </summary>
    public static string myInviteID;

    /// <summary>
    /// Last received invitation. ResInvite replies to this object, so a newer invitation replaces
    /// the one an open dialog would answer.
    /// </summary>
    public static Invitation ivt;

    //Test local server//
    public bool isLocalTest;
    /// <summary>
    /// When isLocalTest is set, Connection uses this host, applied after every other choice.
    /// </summary>
    public string LocalIP;

    //Для сохраняемой очереди репортов
    [SerializeField]
    public static List<SFSObject> ActionSaveList;
    /// <summary>
    /// Binary form of ActionSaveList in the same order. This is what is written to PlayerPrefs.
    /// </summary>
    static List<byte[]> ActionSaveListBytes;

    //Для сохраняемой очереди репортов
    [SerializeField]
    public static List<SFSObject> ActionSaveListGems;
    /// <summary>
    /// Binary mirror of ActionSaveListGems, persisted under its own PlayerPrefs key.
    /// </summary>
    static List<byte[]> ActionSaveListBytesGems;

    //Test local server//

    void Awake()
    {
        // Keeps this object across Application.LoadLevel calls, so the connection and the queues
        // survive scene changes.
        DontDestroyOnLoad(gameObject);
        mt.LoadUserStat();
        //Для вступления данных//
        ActionSaveList = new List<SFSObject>();
        ActionSaveListBytes = new List<byte[]>();

        ActionSaveListGems = new List<SFSObject>();
        ActionSaveListBytesGems = new List<byte[]>();

        // The queue is stored as the XML of a List<byte[]>, each element being one SFSObject in
        // binary. When the key holds nothing, the freshly created empty list is kept.
        string res = PlayerPrefs.GetString("ActionSaveListBinary");
        if (res.Length > 0)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(List<byte[]>));
            XmlTextReader reader = new XmlTextReader(new StringReader(res));
            // No resolver is set, so the reader does not fetch external entities or DTDs while
            // parsing the stored XML.
            reader.XmlResolver = null;
            ActionSaveListBytes = serializer.Deserialize(reader) as List<byte[]>;
        }
        print("В экшен листе: " + ActionSaveListBytes.Count + " операций");
        // Rebuilds each SFSObject from its bytes, so ActionSaveList and ActionSaveListBytes start
        // with the same items in the same order.
        foreach (byte[] i in ActionSaveListBytes)
        {
            ByteArray data = new ByteArray(i);
            SFSObject sfsObject = SFSObject.NewFromBinaryData(data);
            ActionSaveList.Add(sfsObject);
        }

        // Same restore for the gems queue, read from its own key.
        res = PlayerPrefs.GetString("ActionSaveListBinaryGems");
        if (res.Length > 0)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(List<byte[]>));
            XmlTextReader reader = new XmlTextReader(new StringReader(res));
            reader.XmlResolver = null;
            ActionSaveListBytesGems = serializer.Deserialize(reader) as List<byte[]>;
        }
        print("В экшен листе Gems: " + ActionSaveListBytesGems.Count + " операций");
        foreach (byte[] i in ActionSaveListBytesGems)
        {
            ByteArray data = new ByteArray(i);
            SFSObject sfsObject = SFSObject.NewFromBinaryData(data);
            ActionSaveListGems.Add(sfsObject);
        }
    }

    //Для сохранения очереди
    static void SaveActionSaveList()
    {
        // Serializes the whole byte list and overwrites the stored string; XmlSerializer writes
        // each byte[] as base64 text.
        XmlSerializer serializer = new XmlSerializer(typeof(List<byte[]>));
        StringWriter writer = new StringWriter();
        serializer.Serialize(writer, ActionSaveListBytes);
        PlayerPrefs.SetString("ActionSaveListBinary", writer.ToString());
    }
    public static void AddToActionSaveList(SFSObject item)
    {
        // If Awake has not yet created the lists, the item is not queued or stored at all.
        if (ActionSaveList != null && ActionSaveListBytes != null)
        {
            ActionSaveList.Add(item);
            // The byte list is rebuilt from the whole queue on every change, so it always matches
            // ActionSaveList exactly. The cost of each add grows with the queue length.
            ActionSaveListBytes.Clear();
            foreach (SFSObject i in ActionSaveList)
            {
                ActionSaveListBytes.Add(i.ToBinary().Bytes);
            }
            SaveActionSaveList();
        }
    }
    /// <summary>
    /// Removes by reference, so item must be the very object held in ActionSaveList, as the
    /// confirmation handler passes. Relies on Awake having created both lists.
    /// </summary>
    public static void RemoveFromActionSaveList(SFSObject item)
    {
        ActionSaveList.Remove(item);
        ActionSaveListBytes.Clear();
        foreach (SFSObject i in ActionSaveList)
        {
            ActionSaveListBytes.Add(i.ToBinary().Bytes);
        }
        SaveActionSaveList();
    }

    /// <summary>
    /// Gem counterpart of SaveActionSaveList, writing to its own key.
    /// </summary>
    static void SaveActionSaveListGems()
    {
        XmlSerializer serializer = new XmlSerializer(typeof(List<byte[]>));
        StringWriter writer = new StringWriter();
        serializer.Serialize(writer, ActionSaveListBytesGems);
        PlayerPrefs.SetString("ActionSaveListBinaryGems", writer.ToString());
    }

    /// <summary>
    /// Same as AddToActionSaveList, but for the gems queue.
    /// </summary>
    public static void AddToActionSaveListGems(SFSObject item)
    {
        if (ActionSaveListGems != null && ActionSaveListBytesGems != null)
        {
            ActionSaveListGems.Add(item);
            ActionSaveListBytesGems.Clear();
            foreach (SFSObject i in ActionSaveListGems)
            {
                ActionSaveListBytesGems.Add(i.ToBinary().Bytes);
            }
            SaveActionSaveListGems();
        }
    }

    /// <summary>
    /// Called by SendGemsData right after a queued gem change has been sent.
    /// </summary>
    public static void RemoveFromActionSaveListGems(SFSObject item)
    {
        ActionSaveListGems.Remove(item);
        ActionSaveListBytesGems.Clear();
        foreach (SFSObject i in ActionSaveListGems)
        {
            ActionSaveListBytesGems.Add(i.ToBinary().Bytes);
        }
        SaveActionSaveListGems();
    }

    /// <summary>
    /// Runs after Awake, so the restored queues exist before any login event can be processed.
    /// </summary>
    void Start()
    {
        forceGuest = isForecGuest;

        UserList = new List<Users>();
        packIds = new List<int>();
        spacks = new List<string>();

        cfg = new Sfs2X.Util.ConfigData();
        // Port and zone are fixed here; only cfg.Host changes later.
        int port = 9933;
        zone = "MiniFootbal";
        cfg.Host = server;
        cfg.Port = port;
        cfg.Zone = zone;
        // This client and its listeners are discarded when Connection runs at the end of Start and
        // builds a fresh one.
        smartFox = new SmartFox();
        // In thread-safe mode, events are queued and dispatched only when ProcessEvents is called,
        // which FixedUpdate does. All handlers therefore run on Unity's main thread.
        smartFox.ThreadSafeMode = true;
        smartFox.AddEventListener(SFSEvent.CONNECTION, onConnection);
        smartFox.AddEventListener(SFSEvent.CONNECTION_LOST, onConnectionLost);
        smartFox.AddEventListener(SFSEvent.LOGIN, onLogin);
        smartFox.AddEventListener(SFSEvent.LOGIN_ERROR, onErrorLogin);
        smartFox.AddEventListener(SFSEvent.ROOM_JOIN, Join);
        smartFox.AddEventListener(SFSEvent.ROOM_JOIN_ERROR, JoinError);
        smartFox.AddEventListener(SFSEvent.ROOM_ADD, Create);
        smartFox.AddEventListener(SFSEvent.ROOM_CREATION_ERROR, CreateError);
        smartFox.AddEventListener(SFSEvent.USER_ENTER_ROOM, OnUserEnterRoom);
        smartFox.AddEventListener(SFSEvent.USER_EXIT_ROOM, OnUserExitRoom);
        smartFox.AddEventListener(SFSEvent.USER_VARIABLES_UPDATE, onUserVarsUpdate);
        smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, onExensionResponse);

        smartFox.AddEventListener(SFSEvent.INVITATION_REPLY, onInvitationReply);
        smartFox.AddEventListener(SFSEvent.INVITATION, onInvitation);

        // Pings every 5 seconds, starting 5 seconds after Start. Ping itself skips sending while
        // not connected and logged in.
        InvokeRepeating("Ping", 5, 5);
        //Client
        mt.fox = GetComponent<fox>();
        Connection();
    }

    /// <summary>
    /// Disposes of the current client and builds a new one on every call. It serves both the first
    /// connect and reconnects after a lost connection or a retry from the dialog.
    /// </summary>
    public void Connection()
    {
        smartFox.Disconnect();
        // Listeners come off the old instance, so its late events cannot reach these handlers.
        smartFox.RemoveAllEventListeners();
        smartFox = new SmartFox();
        smartFox.ThreadSafeMode = true;
        smartFox.AddEventListener(SFSEvent.CONNECTION, onConnection);
        smartFox.AddEventListener(SFSEvent.CONNECTION_LOST, onConnectionLost);
        smartFox.AddEventListener(SFSEvent.LOGIN, onLogin);
        smartFox.AddEventListener(SFSEvent.LOGIN_ERROR, onErrorLogin);
        smartFox.AddEventListener(SFSEvent.ROOM_JOIN, Join);
        smartFox.AddEventListener(SFSEvent.ROOM_JOIN_ERROR, JoinError);
        smartFox.AddEventListener(SFSEvent.ROOM_ADD, Create);
        smartFox.AddEventListener(SFSEvent.ROOM_CREATION_ERROR, CreateError);
        smartFox.AddEventListener(SFSEvent.USER_ENTER_ROOM, OnUserEnterRoom);
        smartFox.AddEventListener(SFSEvent.USER_EXIT_ROOM, OnUserExitRoom);
        smartFox.AddEventListener(SFSEvent.USER_VARIABLES_UPDATE, onUserVarsUpdate);
        smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, onExensionResponse);

        smartFox.AddEventListener(SFSEvent.INVITATION_REPLY, onInvitationReply);
        smartFox.AddEventListener(SFSEvent.INVITATION, onInvitation);

        // Host order: the Inspector server first, then mt.sip when mt.isSip is set, then LocalIP
        // when isLocalTest is set. The last one applied wins.
        if (mt.isSip == true && cfg.Host != mt.sip)
        {
            cfg.Host = mt.sip;
        }
        if (isLocalTest == true)
        {
            cfg.Host = LocalIP;
        }
        // The result arrives asynchronously in onConnection.
        smartFox.Connect(cfg);
    }

    /// <summary>
    /// Clears the online and login flags before the request goes out, so Ping and the queue replay
    /// stop at once.
    /// </summary>
    public static void LogOutUser()
    {
        mt.online = false;
        isLogin = false;
        smartFox.Send(new LogoutRequest());
    }

    /// <summary>
    /// Results come back as a "findUsers" response and are passed to OnFindUsers; offset is
    /// forwarded unchanged.
    /// </summary>
    public static void FindFriendsLike(string likename, int offset)
    {
        SFSObject data = new SFSObject();
        data.PutUtfString("likename", likename);
        data.PutInt("offset", offset);
        smartFox.Send(new ExtensionRequest("findusers", data));
    }

    /// <summary>
    /// Does nothing unless mt.online is true and a client exists.
    /// </summary>
    public static void SendInvite(int id, gameModes.emodes type = gameModes.emodes.friend)
    {
        if (mt.online == true && smartFox != null)
        {
            // The room name is "invite", the sender's id and two random numbers from 0 to 99. For
            // id 42 with draws 7 and 13 it becomes "invite42713". The invitee reads it from the
            // invitation params, and both sides pass it to InviteGame.
            inviteID = "invite" + mt.user1.id + UnityEngine.Random.Range(0, 100) + UnityEngine.Random.Range(0, 100);
            myInviteID = inviteID;

            var user = new Sfs2X.Entities.SFSUser(id, String.Empty);

            SFSObject data = new SFSObject();
            data.PutUtfString("name", mt.user1.name);
            data.PutUtfString("roomName", inviteID);
            data.PutUtfString("gameMode", type.ToString());

            // The 20 is the seconds-for-answer parameter of InviteUsersRequest, so the invitee has
            // 20 seconds to reply.
            smartFox.Send(new InviteUsersRequest(new List<object> { user }, 20, data));

            LeaveRoom();

            mt.mode = type;
            mt.noFind = false;

            // World championship mode fixes bidScore 10, bid 0 and maxGoals 3, and sets noFind.
            // onInvitation applies the same values on the receiving side.
            if (mt.mode == gameModes.emodes.worlchamp)
            {
                mt.bidScore = 10;
                mt.bid = 0;
                mt.maxGoals = 3;

                mt.noFind = true;
            }

            // The sender loads the game scene and joins the invite room right away, without
            // waiting for the reply. A refusal later reaches the stream through onInvitationReply.
            Application.LoadLevel("game");
            InviteGame(inviteID);
        }
    }

    /// <summary>
    /// Returns the current list at once. It still holds the previous results until the "getUsers"
    /// response arrives and refills it.
    /// </summary>
    public static List<Users> GetUsers()
    {
        ISFSObject dataw = new SFSObject();
        smartFox.Send(new ExtensionRequest("getUsers", dataw));
        return UserList;
    }

    /// <summary>
    /// The "getUsersOnline" reply refills UserList with online flags and then fires
    /// OnGetUsersOnline.
    /// </summary>
    public static void GetUsersOnline(string[] users)
    {
        ISFSObject dataw = new SFSObject();
        dataw.PutUtfStringArray("users", users);
        smartFox.Send(new ExtensionRequest("getUsersOnline", dataw));
    }

    /// <summary>
    /// Called by InvokeRepeating. The "ping" response turns the time elapsed since pingTime into
    /// the label text.
    /// </summary>
    void Ping()
    {
        if (isConnnected == true && isLogin == true && mt.online == true)
        {
            pingTime = Time.time;
            ISFSObject dataw = new SFSObject();
            smartFox.Send(new ExtensionRequest("ping", dataw));
        }

    }

    void onInvitationError(BaseEvent evt)
    {

    }

    /// <summary>
    /// Reads the room name, sender name and optional game mode from the invitation params. A
    /// missing gameMode means a friend game.
    /// </summary>
    void onInvitation(BaseEvent evt)
    {
        ivt = (Invitation)evt.Params["invitation"];
        inviteID = ivt.Params.GetUtfString("roomName");
        string name = ivt.Params.GetUtfString("name");
        string modeGame = gameModes.emodes.friend.ToString();
        if (ivt.Params.ContainsKey("gameMode") == true)
        {
            modeGame = ivt.Params.GetUtfString("gameMode");
        }
        if (modeGame == gameModes.emodes.worlchamp.ToString())
        {
            mt.mode = gameModes.emodes.worlchamp;
            mt.bidScore = 10;
            mt.bid = 0;
            mt.maxGoals = 3;

            mt.noFind = true;
        }
        else
        {
            mt.mode = gameModes.emodes.friend;
            mt.noFind = false;
        }

        print("Получено приглашение играть от: " + name);
        // Outside the game scene, the player is asked through a yes/no window. Inside it, the
        // invitation is refused straight away.
        if (Application.loadedLevelName != "game")
        {
            GameObject o = Instantiate(Resources.Load("yesno"), Vector3.zero, Quaternion.identity) as GameObject;
            win win = o.GetComponent<win>();
            win.OnResult += ResInvite;
            win.SetWin(loc.get("invitation"), "<color=red>" + name + "</color>\n" + loc.get("invitationfull"));
        }
        else
        {
            print("Авто отмена приглашения");
            smartFox.Send(new Sfs2X.Requests.Game.InvitationReplyRequest(ivt, InvitationReply.REFUSE));
        }
    }

    /// <summary>
    /// On ok, accepts, leaves the current room, loads the game scene and joins the invite room. On
    /// no, resets mt.mode and refuses. Any other result does nothing.
    /// </summary>
    void ResInvite(win.eresult res)
    {
        if (res == win.eresult.ok)
        {
            smartFox.Send(new Sfs2X.Requests.Game.InvitationReplyRequest(ivt, InvitationReply.ACCEPT));
            LeaveRoom();
            Application.LoadLevel("game");
            InviteGame(inviteID);
        }
        if (res == win.eresult.no)
        {
            mt.mode = gameModes.emodes.none;
            smartFox.Send(new Sfs2X.Requests.Game.InvitationReplyRequest(ivt, InvitationReply.REFUSE));
        }
    }

    /// <summary>
    /// An accept is only logged. A refusal is passed to the stream as ROOM_STATUS_REFUSE.
    /// </summary>
    void onInvitationReply(BaseEvent evt)
    {
        if ((InvitationReply)evt.Params["reply"] == InvitationReply.ACCEPT)
        {
            print("Принято");
        }
        if ((InvitationReply)evt.Params["reply"] == InvitationReply.REFUSE)
        {
            SetStreemState(new GP_RTM_Room() { status = GP_RTM_RoomStatus.ROOM_STATUS_REFUSE });
            print("Отклонено");
        }
    }

    /// <summary>
    /// Leaves the current room, resets the stream status to default, then sends the room name with
    /// "inviteGame". conCount restarts at 0.
    /// </summary>
    public static void InviteGame(string roomName)
    {
        smartFox.Send(new LeaveRoomRequest());
        SetStreemState(new GP_RTM_Room() { status = GP_RTM_RoomStatus.ROOM_VARIANT_DEFAULT });

        SFSObject data = new SFSObject();
        data.PutUtfString("roomName", roomName);
        smartFox.Send(new ExtensionRequest("inviteGame", data));

        conCount = 0;
    }

    /// <summary>
    /// Removes every "endofline" marker, then parses the comma-separated numbers into bytes.
    /// Negative values wrap by adding 256, so "-1,5endofline" gives {255, 5}. Null input, or input
    /// that is empty after the removal, returns null. A value outside -256..255, or a non-numeric
    /// entry, makes Convert throw.
    /// </summary>
    public static byte[] ConvertStringToByteData(string data)
    {
        if (data == null)
        {
            return null;
        }

        data = data.Replace("endofline", string.Empty);
        if (data.Equals(string.Empty))
        {
            return null;
        }

        string[] stringDatas = data.Split(",".ToCharArray()[0]);
        List<byte> byteDatas = new List<byte>();
        foreach (string stringData in stringDatas)
        {
            int dataInt = System.Convert.ToInt32(stringData);
            int byteValue = dataInt < 0 ? 256 + dataInt : dataInt;
            byteDatas.Add(System.Convert.ToByte(byteValue));
        }

        return byteDatas.ToArray();
    }

    /// <summary>
    /// Inverse of ConvertStringToByteData: joins the unsigned byte values with commas, so {255, 5}
    /// gives "255,5".
    /// </summary>
    public static string ConvertByteDataToString(byte[] data)
    {
        StringBuilder builder = new StringBuilder(string.Empty);
        for (int i = 0; i < data.Length; ++i)
        {
            if (i != 0)
            {
                builder.Append(",");
            }
            builder.Append(data[i]);
        }

        return builder.ToString();
    }

    /// <summary>
    /// Dispatches by command name. The checks are independent ifs, but each command string matches
    /// at most one of them.
    /// </summary>
    void onExensionResponse(BaseEvent evt)
    {
        string cmd = (string)evt.Params["cmd"];
        SFSObject data = (SFSObject)evt.Params["params"];

        // The reply names a room and says whether it was found or created. The client joins it,
        // and Join then acts on state.
        if (cmd == "createdRoom")
        {

            roomName = data.GetUtfString("roomName");
            state = data.GetUtfString("state");

            smartFox.Send(new JoinRoomRequest(roomName));

            print(state);
        }
        if (cmd == "ping")
        {
            // Round trip in milliseconds: a ping sent at 10.000 s and answered at 10.080 s shows
            // "Ping: 80 ms". Each Ping overwrites pingTime, so a reply slower than 5 s is measured
            // from the newer ping.
            pingText.text = "Ping: " + ((Time.time - pingTime) * 1000.0f).ToString("###0") + " ms";
        }
        if (cmd == "getUsers")
        {
            // Each user entry is an array holding the id int at index 0 and the name at index 1.
            ISFSArray usersl = data.GetSFSArray("users");
            UserList.Clear();
            for (int i = 0; i < usersl.Size(); i++)
            {
                ISFSArray u = usersl.GetSFSArray(i);
                Users u1;
                u1 = new Users();
                u1.id = u.GetInt(0);
                u1.Name = u.GetUtfString(1);

                UserList.Add(u1);
            }
        }
        if (cmd == "getUsersId")
        {
            users sd = (users)data.GetClass("uesrClass");
            print(sd.user.Name);
        }
        if (cmd == "update")
        {
            // Match data relayed by the server goes through the same duplicate filter as user
            // variable updates.
            onUserVarsUpdate(data.GetInt("id"), data.GetUtfString("data"));
        }

        if (cmd == "getMeInfo")
        {
            // When found, the photo bytes are decoded with Texture2D.LoadImage, which resizes the
            // 1x1 placeholder texture. If decoding fails, the current icon stays. The "login"
            // value goes into urlIco.
            if (data.GetBool("find") == true)
            {
                string name = data.GetUtfString("name");
                if (data.GetByteArray("photo").Length > 0)
                {
                    Texture2D tex = new Texture2D(1, 1, TextureFormat.ARGB32, false);
                    bool isLoad = tex.LoadImage(data.GetByteArray("photo").Bytes);
                    if (isLoad)
                    {
                        mt.user1.ico = mt.CreateSpriteFromTexture(tex);
                    }
                }

                mt.user1.name = name;
                mt.user1.urlIco = data.GetUtfString("login");
            }
            else
            {
                print("Данных в базе нет");
            }

            // OnReciveMe fires whether or not the player was found.
            OnReciveMe();
        }

        if (cmd == "UpdateSaveData" && data.ContainsKey("action"))
        {

            // Only the first getAll reply in a run is applied; later ones are ignored while
            // isReciveDataSave is true. Server values overwrite the local money, hints, stats and
            // experience, and are saved locally.
            if (data.GetUtfString("action") == "getAll" && isReciveDataSave == false)
            {
                isReciveDataSave = true;
                mt.money = data.GetInt("coins");
                mt.SaveMoney();
                mt.numHints = data.GetInt("aims");
                mt.SaveHints();

                mt.user1.wins = data.GetInt("wins");
                mt.user1.fwins = data.GetInt("fwins");
                mt.user1.countgames = data.GetInt("countgames");
                mt.user1.goals = data.GetInt("goals");
                mt.user1.level = data.GetInt("level");

                mt.total_exp = data.GetInt("totalexp");
                mt.current_exp = data.GetInt("currentexp");
                mt.level_exp = data.GetInt("levelexp");

                mt.SaveStats();
                mt.SaveExp();

                mt.AddExp(0);

                mt.like = data.GetInt("like");

                // Skins arrive as names separated by ';', and each is marked bought locally.
                // Nothing here unmarks a purchase the server does not list.
                string[] skin = data.GetUtfString("skins").Split(';');
                foreach (string i in skin)
                {
                    PlayerPrefs.SetInt("isBuy-" + i, 1);
                }

                OnReciveDataSave();
                // Unlocks replay of the save queue in FixedUpdate.
                isLoginLoad = true;
                print("Recive Data Save");
            }
            // Confirms one queued save item by packID. When extId is false, the reply also carries
            // updated stats, which are applied first.
            if (data.GetUtfString("action") == "getOperationResult")
            {
                if (data.GetBool("extId") == false)
                {
                    mt.user1.wins = data.GetInt("wins");
                    mt.user1.fwins = data.GetInt("fwins");
                    mt.user1.countgames = data.GetInt("countgames");
                    mt.user1.goals = data.GetInt("goals");
                    mt.user1.level = data.GetInt("level");
                    mt.total_exp = data.GetInt("totalexp");
                    mt.current_exp = data.GetInt("currentexp");
                    mt.level_exp = data.GetInt("levelexp");
                    mt.SaveStats();
                    mt.SaveExp();

                    mt.like = data.GetInt("like");

                    if (data.ContainsKey("packID"))
                    {
                        int packid = data.GetInt("packID");
                        //Удаление записи
                        if (ActionSaveList.Count > 0)
                        {
                            SFSObject confirmedItem = null;
                            foreach (SFSObject i in ActionSaveList)
                            {
                                if (i.GetInt("packID") == packid)
                                {
                                    confirmedItem = i;
                                }
                            }
                            if (confirmedItem != null)
                            {
                                print("Удалена запись: " + packid);
                                fox.RemoveFromActionSaveList(confirmedItem);
                                syncTimeSyncData = Time.time;
                            }
                        }
                    }
                }
                else
                {
                    //Удаление записи
                    int packid = data.GetInt("packID");
                    if (ActionSaveList.Count > 0)
                    {
                        SFSObject confirmedItem = null;
                        foreach (SFSObject i in ActionSaveList)
                        {
                            if (i.GetInt("packID") == packid)
                            {
                                confirmedItem = i;
                            }
                        }
                        if (confirmedItem != null)
                        {
                            print("Удалена запись: " + packid);
                            fox.RemoveFromActionSaveList(confirmedItem);
                            syncTimeSyncData = Time.time;
                        }
                    }
                }
                print("Recive Opetation Money(" + mt.money + ") Hints(" + mt.numHints + ")");
            }
        }

        if (cmd == "getGems")
        {
            // The server gem count replaces the local value outright.
            mt.gems = data.GetInt("count");
            mt.SaveGems();

            print("Recive Opetation Gems(" + mt.gems + ")");
        }

        // Data for another player. The photo goes to mt.user2 and into PhotoCache under that
        // login; an empty photo caches null for the login.
        if (cmd == "getUserInfo")
        {
            if (data.GetBool("find") == true)
            {
                string name = data.GetUtfString("name");
                string login = data.GetUtfString("login");
                if (data.GetByteArray("photo").Length > 0)
                {
                    Texture2D tex = new Texture2D(1, 1, TextureFormat.ARGB32, false);
                    bool isLoad = tex.LoadImage(data.GetByteArray("photo").Bytes);
                    if (isLoad)
                    {
                        mt.user2.ico = mt.CreateSpriteFromTexture(tex);
                        PhotoCache.AddPhoto(login, mt.CreateSpriteFromTexture(tex));
                    }
                }
                else
                {
                    PhotoCache.AddPhoto(login, null);
                }
            }
            else
            {
                print("Данных в базе нет");
            }
        }

        // Caches the decoded photo, or null if decoding fails. An empty photo adds nothing to the
        // cache.
        if (cmd == "GetUserPhoto")
        {
            string gLogin = data.GetUtfString("login");
            if (data.GetByteArray("photo").Length > 0)
            {
                Texture2D tex = new Texture2D(1, 1, TextureFormat.ARGB32, false);
                bool isLoad = tex.LoadImage(data.GetByteArray("photo").Bytes);
                if (isLoad)
                {
                    PhotoCache.AddPhoto(gLogin, mt.CreateSpriteFromTexture(tex));
                }
                else
                {
                    PhotoCache.AddPhoto(gLogin, null);
                }
            }
        }

        // Only a true "active" flag is forwarded to the stream.
        if (cmd == "active_room")
        {
            print("Команда, что активная комната");
            if (data.GetBool("active") == true)
            {
                SetStreemState(new GP_RTM_Room() { status = GP_RTM_RoomStatus.ROOM_STATUS_ACTIVE });
            }
        }

        // Same layout as getUsers, with an online flag added at index 2.
        if (cmd == "getUsersOnline")
        {
            ISFSArray usersl = data.GetSFSArray("users");
            UserList.Clear();
            for (int i = 0; i < usersl.Size(); i++)
            {
                ISFSArray u = usersl.GetSFSArray(i);
                Users u1;
                u1 = new Users();
                u1.id = u.GetInt(0);
                u1.Name = u.GetUtfString(1);
                u1.online = u.GetBool(2);

                UserList.Add(u1);
            }

            OnGetUsersOnline();
        }

        if (cmd == "findUsers")
        {
            OnFindUsers(data);
        }

        if (cmd == "setChampScore")
        {
            mt.score = data.GetInt("score");
            // The server's seconds value is reduced by 1800 before it is stored: 5400 becomes
            // 3600. The id in the same object becomes champID.
            mt.secondTimeToEndChamp = data.GetSFSObject("time").GetInt("seconds") - 1800;
            mt.champID = data.GetSFSObject("time").GetInt("id");
            print("Score: " + mt.score);
        }
        if (cmd == "getChampScore")
        {
            mt.score = data.GetInt("score");
            mt.secondTimeToEndChamp = data.GetSFSObject("time").GetInt("seconds") - 1800;
            mt.champID = data.GetSFSObject("time").GetInt("id");
            mt.isMemberChamp = data.GetBool("isMember");
            mt.jackpotChamp = data.GetInt("jackpot");

            OnGetScore(data);
        }
        // Updates the score and membership, then passes the whole object on.
        if (cmd == "startChamp")
        {
            mt.score = data.GetInt("score");
            mt.isMemberChamp = data.GetBool("isMember");

            OnStartChamp(data);
        }
        if (cmd == "getRaitingChamp")
        {
            OnGetChampResult(data);
        }
        if (cmd == "getRaitingChampOnline")
        {
            OnGetChampOnlineResult(data);
        }

        // The getRaitingChampOnline and getRaitingChampV2 replies share the OnGetChampOnlineResult
        // callback.
        if (cmd == "getRaitingChampV2")
        {
            OnGetChampOnlineResult(data);
        }

        if (cmd == "PushChampData")
        {
            OnPushButtonChamp(data);
        }

        if (cmd == "getLidersChampOfEnd")
        {
            OnGetLidersChampOfEnd(data);
        }

        if (cmd == "sendToChat")
        {
            string Login = data.GetUtfString("login");
            string Name = data.GetUtfString("name");
            string ID = data.GetUtfString("id");
            string text = data.GetUtfString("text");
            string lang = data.GetUtfString("lang");

            // level and likes are optional in the message and default to 0.
            int level = 0;
            if (data.ContainsKey("level") == true)
            {
                level = data.GetInt("level");
            }

            int likes = 0;
            if (data.ContainsKey("likes") == true)
            {
                likes = data.GetInt("likes");
            }

            Chat.AddMessage(ID, text, lang, Login, Name, level, likes);
        }

        if (cmd == "getUserStat")
        {
            OnGetUserStat(data);
        }
    }

    /// <summary>
    /// Kills the socket and then disconnects when this object is destroyed.
    /// </summary>
    void OnDestroy()
    {
        smartFox.KillConnection();
        smartFox.Disconnect();
    }

    public static void SetStream(streaming stream_)
    {
        stream = stream_;
    }

    /// <summary>
    /// Removes the listeners only; the client object stays.
    /// </summary>
    void reset()
    {
        smartFox.RemoveAllEventListeners();
    }

    /// <summary>
    /// Callbacks default to empty lambdas, so they can be invoked without a null check. Other code
    /// assigns handlers to them.
    /// </summary>
    public Action<SFSObject> OnLoginAction = (a) =>
     {
     };

    /// <summary>
    /// Reports a failed login to OnLoginAction, with login set to false and the server's message.
    /// </summary>
    void onErrorLogin(BaseEvent evt)
    {
        string msg = (string)evt.Params["errorMessage"];

        SFSObject data = new SFSObject();
        data.PutBool("login", false);
        data.PutUtfString("error", msg);
        OnLoginAction(data);
    }

    /// <summary>
    /// The user id comes from the SFS user name, and the display name from the login data.
    /// </summary>
    void onLogin(BaseEvent evt)
    {
        User user = (User)evt.Params["user"];
        SFSObject loggedData = (SFSObject)evt.Params["data"];
        userName = loggedData.GetUtfString("name");

        mt.user1.id = user.Name;
        mt.user1.name = userName;

        mt.online = true;
        // LoadMe runs only on a repeat login event in this run, because isLogin is set true right
        // after.
        if (isLogin)
        {
            LoadMe();
        }
        isLogin = true;

        SFSObject data = new SFSObject();
        data.PutBool("islogin", true);
        bool nnew = loggedData.GetBool("new");
        data.PutBool("new", nnew);

        // For a new account, the server returns credentials, which are stored under loginto and
        // passto. onConnection reads these keys to log in on every connect.
        if (nnew == true)
        {
            data.PutUtfString("login", loggedData.GetUtfString("login"));
            data.PutUtfString("pass", loggedData.GetUtfString("pass"));
            data.PutUtfString("name", loggedData.GetUtfString("name"));
            PlayerPrefs.SetString("loginto", loggedData.GetUtfString("login"));
            PlayerPrefs.SetString("passto", loggedData.GetUtfString("pass"));
        }
        // After login, requests the server save data, flushes queued gem changes, then asks for
        // the gem count.
        GetAllSaveData();
        // ToArray copies the queue because SendGemsData removes items from it during the loop.
        foreach (SFSObject g in ActionSaveListGems.ToArray()) SendGemsData(g);
        GetGems();

        OnLoginAction(data);
    }

    /// <summary>
    /// The "getMeInfo" reply fills mt.user1 and fires OnReciveMe.
    /// </summary>
    public static void LoadMe()
    {
        if (smartFox != null)
        {
            SFSObject dataw = new SFSObject();
            smartFox.Send(new ExtensionRequest("getMeInfo", dataw));
        }
    }

    /// <summary>
    /// The "GetUserPhoto" reply feeds PhotoCache under the same login.
    /// </summary>
    public static void GetUserPhoto(string login)
    {
        if (smartFox != null)
        {
            SFSObject dataw = new SFSObject();
            dataw.PutUtfString("login", login);
            smartFox.Send(new ExtensionRequest("GetUserPhoto", dataw));
        }
    }

    /// <summary>
    /// The login is sent under the key "id"; the reply comes back as "getUserInfo".
    /// </summary>
    public static void LoadUserInfo(string login)
    {
        if (smartFox != null)
        {
            SFSObject dataw = new SFSObject();
            dataw.PutUtfString("id", login);
            smartFox.Send(new ExtensionRequest("getUserInfo", dataw));
        }
    }

    public Action OnReciveMe = () =>
     {
     };

    public Action OnReciveDataSave = () =>
     {
     };

    public Action<bool> OnConnectionToServer = (a) =>
     {
     };

    public Action OnGetUsersOnline = () =>
     {
     };

    public Action<SFSObject> OnGetUserStat = (a) =>
     {
     };

    public Action<SFSObject> OnGetScore = (a) =>
     {
     };

    public Action<SFSObject> OnStartChamp = (a) =>
     {
     };

    public Action<SFSObject> OnFindUsers = (a) =>
     {
     };

    public Action<SFSObject> OnGetChampResult = (a) =>
     {
     };

    public Action<SFSObject> OnGetChampOnlineResult = (a) =>
     {
     };

    public Action<SFSObject> OnPushButtonChamp = (a) =>
     {
     };

    public Action<SFSObject> OnGetLidersChampOfEnd = (a) =>
     {
     };

    /// <summary>
    /// On success, logs in with whatever the loginto and passto keys in PlayerPrefs hold.
    /// </summary>
    void onConnection(BaseEvent evt)
    {
        bool success = (bool)evt.Params["success"];
        string msg = (string)evt.Params["errorMessage"];
        if (success)
        {
            isConnnected = true;
            OnConnectionToServer(true);
            print("Conntected to server");
            {
                string login = PlayerPrefs.GetString("loginto");
                string pass = PlayerPrefs.GetString("passto");
                Login(login, pass);
            }
        }
        else
        {
            print("Server is not available");
            isConnnected = false;
            OnConnectionToServer(false);
            // The retry window is not shown in the logo, game or init scenes.
            if (Application.loadedLevelName != "logo" && Application.loadedLevelName != "game" && Application.loadedLevelName != "init")
            {
                GameObject o = Instantiate(Resources.Load("yesno"), Vector3.zero, Quaternion.identity) as GameObject;
                o.GetComponent<win>().SetWin(loc.get("connectionLostTitle"), loc.get("connectionLostText"));
                o.GetComponent<win>().OnResult += ConnectedYesNO;
            }
        }
    }

    /// <summary>
    /// Only ok retries; any other answer leaves the client disconnected.
    /// </summary>
    void ConnectedYesNO(win.eresult res)
    {
        if (res == win.eresult.ok)
        {
            Connection();
        }
    }

    /// <summary>
    /// Marks the client offline and schedules a full reconnect through Connection after 5 seconds.
    /// </summary>
    void onConnectionLost(BaseEvent evt)
    {
        mt.online = false;
        isConnnected = false;
        OnConnectionToServer(false);

        Invoke("Connection", 5f);

    }

    /// <summary>
    /// Guards the getAll reply so it is applied only once.
    /// </summary>
    public static bool isReciveDataSave;
    /// <summary>
    /// Earliest Time.time at which FixedUpdate may send the head of the save queue. It starts at 0,
    /// so the first send waits only for the other conditions.
    /// </summary>
    float syncTimeSyncData = 0.0f;

    /// <summary>
    /// Pumps client events on every physics step; in thread-safe mode this is where all the
    /// handlers run.
    /// </summary>
    void FixedUpdate()
    {
        if (smartFox != null)
        {
            smartFox.ProcessEvents();
        }

        // Sends only the first queued item, then waits 60 s before resending it. The item leaves
        // the queue only when a getOperationResult with its packID arrives, which also resets the
        // timer. With quick confirmations, three queued items go out on consecutive steps; an
        // unanswered one is repeated every minute.
        if (Time.time > syncTimeSyncData)
        {
            if (ActionSaveList.Count > 0)
            {
                if (mt.online == true)
                {
                    if (smartFox != null)
                    {
                        if (isLoginLoad == true)
                        {
                            SFSObject item = ActionSaveList[0];
                            SendSyncSaveData(item);
                            syncTimeSyncData = Time.time + 60.0f;
                            print("Отправлена запись: " + (item.GetInt("packID")));
                        }
                    }
                }
            }
        }
    }

    static gameModes typeModeGame;

    /// <summary>
    /// Forwards the room status to the stream when one is set; otherwise the status is dropped.
    /// </summary>
    static void SetStreemState(GP_RTM_Room status)
    {
        if (stream != null)
        {
            stream.StatusRoom(status);
        }
        else
        {
            if (stream != null)
                stream.StatusRoom(status);
        }
    }

    /// <summary>
    /// Ignores this user's own departure. For anyone else, stream.LeftUser is called, after finding
    /// and caching the streaming object if none is set.
    /// </summary>
    void OnUserExitRoom(BaseEvent evt)
    {
        User user = (User)evt.Params["user"];

        print("Получили евент на то что кто то покинул комнату - " + user.Name);

        if (mt.user1.id != user.Name)
        {
            if (stream != null)
            {
                stream.LeftUser();
            }
            else
            {
                stream = FindObjectOfType<streaming>();
                if (stream != null)
                {
                    stream.GetComponent<streaming>().LeftUser();
                }
            }
        }
    }

    void OnUserEnterRoom(BaseEvent evt)
    {
        User user = (User)evt.Params["user"];

        print("Кто то вошел в комнату - " + user.Name);
    }

    void CreateError(BaseEvent evt)
    {
        string error = (string)evt.Params["errorMessage"];
        print(error);

    }

    void Create(BaseEvent evt)
    {

        Room room = (Sfs2X.Entities.Room)evt.Params["room"];
        if (room.Name == roomName)
        {

        }
    }

    /// <summary>
    /// A failed join retries the match search after one second with the remembered layer.
    /// </summary>
    void JoinError(BaseEvent evt)
    {
        print("Ошибка входа в комнату");
        Invoke("RepeatRandGame", 1f);
    }

    /// <summary>
    /// Both "found" and "create" set the stream to auto-matching; any other state leaves it
    /// unchanged.
    /// </summary>
    void Join(BaseEvent evt)
    {
        Room room = (Sfs2X.Entities.Room)evt.Params["room"];

        GP_RTM_Room data = new GP_RTM_Room();

        if (state == "found")
        {
            data.status = GP_RTM_RoomStatus.ROOM_STATUS_AUTO_MATCHING;
            SetStreemState(data);
            print("Подключились к найденной комнате");
        }

        if (state == "create")
        {
            data.status = GP_RTM_RoomStatus.ROOM_STATUS_AUTO_MATCHING;
            SetStreemState(data);
            print("Подключились к комнате как создатель");
        }
    }

    /// <summary>
    /// Invoked by name from JoinError.
    /// </summary>
    public void RepeatRandGame()
    {
        RandGame(oldlayer);
    }

    /// <summary>
    /// A nonzero layer is remembered in oldlayer, and a 0 argument reuses oldlayer. So RandGame(3)
    /// followed by RandGame() searches layer 3 both times.
    /// </summary>
    public static void RandGame(int layer = 0)
    {
        if (smartFox != null)
        {
            if (packIds != null)
            {
                // Clears duplicate tracking, so packet ids from the previous match cannot block
                // new ones.
                packIds.Clear();
            }

            if (layer != 0)
            {
                oldlayer = layer;
            }
            else
            {
                layer = oldlayer;
            }
            if (oldlayer == 0)
            {
                layer = 0;
            }

            // Leaves any room, resets the stream state, then sends "find-blitz". The createdRoom
            // reply leads to the join.
            smartFox.Send(new LeaveRoomRequest());
            SetStreemState(new GP_RTM_Room() { status = GP_RTM_RoomStatus.ROOM_VARIANT_DEFAULT });

            SFSObject data = new SFSObject();
            data.PutInt("layer", layer);
            smartFox.Send(new ExtensionRequest("find-blitz", data));

            conCount = 0;
        }
    }

    /// <summary>
    /// Tags the request with evt "login" in the login params.
    /// </summary>
    public static void Login(string login_, string pass_)
    {
        SFSObject loggedData = new SFSObject();
        loggedData.PutUtfString("evt", "login");
        smartFox.Send(new LoginRequest(login_, pass_, zone, loggedData));
    }

    /// <summary>
    /// Uses the same LoginRequest, tagged with evt "reg" and carrying name, photo, email and pass
    /// in the params.
    /// </summary>
    public static void Registration(string login_, string pass_, string name_, byte[] photo_, string email_)
    {
        SFSObject loggedData = new SFSObject();
        loggedData.PutUtfString("name", name_);
        ByteArray photoBytes = new ByteArray(photo_);
        loggedData.PutByteArray("photo", photoBytes);
        loggedData.PutUtfString("email", email_);
        loggedData.PutUtfString("pass", pass_);
        loggedData.PutUtfString("evt", "reg");
        smartFox.Send(new LoginRequest(login_, pass_, zone, loggedData));
    }

    /// <summary>
    /// The "getUserStat" reply is passed to OnGetUserStat.
    /// </summary>
    public static void GetUserStat(string login)
    {
        if (smartFox != null)
        {
            SFSObject data = new SFSObject();
            data.PutUtfString("login", login);

            smartFox.Send(new ExtensionRequest("getUserStat", data));
        }
    }

    public static void getRaitingChamp()
    {
        if (smartFox != null)
        {
            SFSObject dataw = new SFSObject();
            smartFox.Send(new ExtensionRequest("getRaitingChamp", dataw));
        }
    }

    public static void getRaitingChampOnline()
    {
        if (smartFox != null)
        {
            SFSObject dataw = new SFSObject();
            smartFox.Send(new ExtensionRequest("getRaitingChampOnline", dataw));
        }
    }

    /// <summary>
    /// The "getRaitingChampV2" reply goes to OnGetChampOnlineResult.
    /// </summary>
    public static void getRaitingChampV2(int id)
    {
        if (smartFox != null)
        {
            SFSObject data = new SFSObject();
            data.PutInt("id", id);
            smartFox.Send(new ExtensionRequest("getRaitingChampV2", data));
        }
    }

    public static void StartChamp(int id)
    {
        if (smartFox != null)
        {
            SFSObject data = new SFSObject();
            data.PutInt("id", id);
            smartFox.Send(new ExtensionRequest("startChamp", data));
        }
    }

    /// <summary>
    /// id defaults to 0. The reply sets the score, the time fields, membership and jackpot, then
    /// fires OnGetScore.
    /// </summary>
    public static void GetScoreChamp(int id = 0)
    {
        if (smartFox != null)
        {
            SFSObject data = new SFSObject();
            data.PutInt("id", id);
            smartFox.Send(new ExtensionRequest("getChampScore", data));
        }
    }

    /// <summary>
    /// add and remove each set "type". If both are true, remove wins because it is written last; if
    /// neither is, no type is sent.
    /// </summary>
    public static void SetScoreChamp(int score, bool add, bool remove)
    {
        if (smartFox != null)
        {
            SFSObject data = new SFSObject();
            data.PutInt("score", score);

            if (add == true)
            {
                data.PutUtfString("type", "add");
                print("Score: +" + score);
            }
            if (remove == true)
            {
                data.PutUtfString("type", "remove");
                print("Score: -" + score);
            }

            smartFox.Send(new ExtensionRequest("setChampScore", data));
        }
    }

    /// <summary>
    /// When offline or without a client, the change is queued with its add and remove flags and
    /// sent on the next login.
    /// </summary>
    public static void SetGems(int gems, bool add, bool remove)
    {
        SFSObject data = new SFSObject();
        data.PutInt("count", gems);
        data.PutBool("add", add);
        data.PutBool("remove", remove);

        if (smartFox != null && mt.online == true)
        {
            smartFox.Send(new ExtensionRequest("setGems", data));
        }
        else
        {
            AddToActionSaveListGems(data);
        }
    }

    /// <summary>
    /// Asked only while online; the "getGems" reply overwrites mt.gems.
    /// </summary>
    public static void GetGems()
    {
        if (smartFox != null && mt.online == true)
        {
            SFSObject data = new SFSObject();
            smartFox.Send(new ExtensionRequest("getGems", data));
        }
    }

    /// <summary>
    /// Sends the pressed button id under buttonId.
    /// </summary>
    public static void PushButtonChamp(int id)
    {
        if (smartFox != null)
        {
            SFSObject data = new SFSObject();
            data.PutInt("buttonId", id);
            smartFox.Send(new ExtensionRequest("PushChampButton", data));
        }
    }

    public static void getLidersChampOfEnd()
    {
        if (smartFox != null)
        {
            SFSObject data = new SFSObject();
            smartFox.Send(new ExtensionRequest("getLidersChampOfEnd", data));
        }
    }

    /// <summary>
    /// Adds the sender's login, name, language, level_exp and like count to each message. Incoming
    /// "sendToChat" messages are read with the same keys.
    /// </summary>
    public static void SendToChat(string text, string id)
    {
        if (smartFox != null)
        {
            SFSObject data = new SFSObject();
            data.PutUtfString("id", id);
            data.PutUtfString("text", text);
            data.PutUtfString("login", mt.user1.id);
            data.PutUtfString("name", mt.user1.name);
            data.PutUtfString("lang", loc.default_language.ToString());

            data.PutInt("level", mt.level_exp);
            data.PutInt("likes", mt.like);
            smartFox.Send(new ExtensionRequest("sendToChat", data));
        }
    }

    /// <summary>
    /// Sends a single LeaveRoomRequest without a room argument; LeftRoom, by contrast, leaves every
    /// joined room.
    /// </summary>
    public static void LeaveRoom()
    {
        if (smartFox != null)
        {
            smartFox.Send(new LeaveRoomRequest());
        }
    }
    /// <summary>
    /// Sends only while in a room, to the first joined room, stamped with packId. packId advances
    /// only when a message is actually sent.
    /// </summary>
    public static void Send(string data)
    {

        if (smartFox != null)
        {
            if (smartFox.JoinedRooms.Count > 0)
            {
                SFSObject dataw = new SFSObject();
                dataw.PutInt("id", packId);
                dataw.PutUtfString("data", data);
                smartFox.Send(new ExtensionRequest("update", dataw, smartFox.RoomManager.GetJoinedRooms()[0]));
                packId++;
            }
        }
    }

    /// <summary>
    /// Forwards data to the stream only if its id is not among the recent ids, then trims the list
    /// toward 25 entries. With 26 stored ids, the first one is removed.
    /// </summary>
    void onUserVarsUpdate(int id, string data)
    {
        Boolean isDuplicate = false;
        foreach (int k in packIds)
        {
            if (k == id)
            {
                print("Совпадение пакетов!");
                isDuplicate = true;
            }
        }

        if (isDuplicate == false)
        {
            packIds.Add(id);
            stream.ReciveData(data);
        }

        if (packIds.Count > 25)
        {
            int count = packIds.Count - 25;
            for (int m = 0; m < count; m++)
            {
                packIds.RemoveAt(m);
            }
        }
    }

    /// <summary>
    /// Same filter for user variable updates, skipping changes made by this user; the id and data
    /// come from the "id" and "data" variables.
    /// </summary>
    void onUserVarsUpdate(BaseEvent evt)
    {
        User user = (User)evt.Params["user"];

        if (user.Name != userName)
        {
            Boolean isDuplicate = false;
            foreach (int k in packIds)
            {
                if (k == user.GetVariable("id").GetIntValue())
                {
                    print("Совпадение пакетов!");
                    isDuplicate = true;
                }
            }

            if (isDuplicate == false)
            {
                packIds.Add(user.GetVariable("id").GetIntValue());
                stream.ReciveData(user.GetVariable("data").GetStringValue());
            }
            if (packIds.Count > 25)
            {
                int count = packIds.Count - 25;
                for (int m = 0; m < count; m++)
                {
                    packIds.RemoveAt(m);
                }
            }
        }
    }

    /// <summary>
    /// Collects the userName and message values from the changed variables into local strings.
    /// </summary>
    void onRoomVarsUpdate(BaseEvent evt)
    {
        RoomVariable[] changedVars = (RoomVariable[])evt.Params["changedVars"];
        string name = string.Empty;
        string message = string.Empty;

        // Cycle changed fields
        foreach (Sfs2X.Entities.Variables.UserVariable v in changedVars)
        {
            if (v.Name == "userName")
            {
                name = (string)v.Value;
            }
            if (v.Name == "message")
            {
                message = (string)v.Value;
            }
        }
    }

    /// <summary>
    /// Sends one leave request for each room currently joined.
    /// </summary>
    public static void LeftRoom()
    {
        if (smartFox != null)
        {
            List<Room> rooms = smartFox.JoinedRooms;
            foreach (Room r in rooms)
            {
                smartFox.Send(new LeaveRoomRequest(r));
            }
        }
    }

    /// <summary>
    /// Strips the characters ; : &lt; &gt; ( ) - + * , / \ | from the name before sending, so
    /// "Ann-(Lee)" becomes "AnnLee". Spaces and all other characters are kept.
    /// </summary>
    public static void ChangeName(string newName)
    {
        if (smartFox != null)
        {
            SFSObject data = new SFSObject();
            newName = newName.Replace(";", string.Empty);
            newName = newName.Replace(":", string.Empty);
            newName = newName.Replace("<", string.Empty);
            newName = newName.Replace(">", string.Empty);
            newName = newName.Replace("(", string.Empty);
            newName = newName.Replace(")", string.Empty);
            newName = newName.Replace("-", string.Empty);
            newName = newName.Replace("+", string.Empty);
            newName = newName.Replace("*", string.Empty);
            newName = newName.Replace(",", string.Empty);
            newName = newName.Replace("/", string.Empty);
            newName = newName.Replace("\\", string.Empty);
            newName = newName.Replace("|", string.Empty);

            data.PutUtfString("newName", newName);
            smartFox.Send(new ExtensionRequest("ChangeName", data));
        }
    }

    /// <summary>
    /// Always sends a like of 1 for the given login.
    /// </summary>
    public static void AddLikeToUser(string login)
    {
        if (smartFox != null)
        {
            SFSObject data = new SFSObject();
            data.PutInt("like", 1);
            data.PutUtfString("login", login);

            smartFox.Send(new ExtensionRequest("AddLikeToUser", data));
        }
    }

    /// <summary>
    /// Builds an "add" operation from the given values, with like 0 and the current skin list,
    /// stamps it with the next packID and queues it. It is not sent here; FixedUpdate replays it.
    /// </summary>
    public static void AddSaveData(int coins, int gold, int aims, int level, int totalExp, int currentExp, int levelExp, int wins, int fwins, int goals, int countgames, int countchamp2, int countchamp3, int countchamp4, int winchamp2, int winchamp3, int winchamp4, int countchamp1day, int countchamp7day, int maxchamp1day, int maxchamp7day)
    {
        SFSObject data = new SFSObject();
        data.PutInt("coins", coins);
        data.PutInt("gold", gold);
        data.PutInt("aims", aims);
        data.PutInt("level", level);
        data.PutInt("totalexp", totalExp);
        data.PutInt("currentexp", currentExp);
        data.PutInt("levelexp", levelExp);
        data.PutInt("wins", wins);
        data.PutInt("fwins", fwins);
        data.PutInt("goals", goals);
        data.PutInt("countgames", countgames);

        data.PutInt("countchamp2", countchamp2);
        data.PutInt("countchamp3", countchamp3);
        data.PutInt("countchamp4", countchamp4);

        data.PutInt("winchamp2", winchamp2);
        data.PutInt("winchamp3", winchamp3);
        data.PutInt("winchamp4", winchamp4);

        data.PutInt("countchamp1day", countchamp1day);
        data.PutInt("countchamp7day", countchamp7day);
        data.PutInt("maxchamp1day", maxchamp1day);
        data.PutInt("maxchamp7day", maxchamp7day);

        data.PutInt("like", 0);

        data.PutUtfString("skins", GetSkins());

        data.PutUtfString("action", "add");

        // The packID counter is kept through Prefs and incremented before use, so each queued item
        // gets a new id: a stored 41 gives this item 42 and stores 42.
        int nextPackId = Prefs.GetInt("packID") + 1;
        Prefs.SetInt("packID", nextPackId);
        data.PutInt("packID", nextPackId);

        AddToActionSaveList(data);
    }

    /// <summary>
    /// A "remove" operation carrying only coins, gold, aims and currentexp, queued with the next
    /// packID.
    /// </summary>
    public static void RemoveSaveData(int coins, int gold, int aims, int currentExp)
    {
        SFSObject data = new SFSObject();
        data.PutInt("coins", coins);
        data.PutInt("gold", gold);
        data.PutInt("aims", aims);
        data.PutInt("currentexp", currentExp);

        data.PutUtfString("action", "remove");

        int nextPackId = Prefs.GetInt("packID") + 1;
        Prefs.SetInt("packID", nextPackId);
        data.PutInt("packID", nextPackId);

        AddToActionSaveList(data);
    }

    /// <summary>
    /// A "set" operation with the current stats read from mt. coins, gold and aims are sent as 0.
    /// </summary>
    public static void SetSaveData()
    {
        SFSObject data = new SFSObject();
        data.PutInt("coins", 0);
        data.PutInt("gold", 0);
        data.PutInt("aims", 0);

        data.PutInt("level", mt.user1.level);
        data.PutInt("totalexp", mt.total_exp);
        data.PutInt("currentexp", mt.current_exp);
        data.PutInt("levelexp", mt.level_exp);

        data.PutInt("wins", mt.user1.wins);
        data.PutInt("fwins", mt.user1.fwins);
        data.PutInt("goals", mt.user1.goals);
        data.PutInt("countgames", mt.user1.countgames);

        data.PutInt("countchamp2", mt.countchamp2);
        data.PutInt("countchamp3", mt.countchamp3);
        data.PutInt("countchamp4", mt.countchamp4);

        data.PutInt("winchamp2", mt.winchamp2);
        data.PutInt("winchamp3", mt.winchamp3);
        data.PutInt("winchamp4", mt.winchamp4);

        data.PutInt("countchamp1day", mt.countchamp1day);
        data.PutInt("countchamp7day", mt.countchamp7day);
        data.PutInt("maxchamp1day", mt.maxchamp1day);
        data.PutInt("maxchamp7day", mt.maxchamp7day);

        data.PutInt("like", mt.like);

        data.PutUtfString("skins", GetSkins());

        data.PutUtfString("action", "set");

        int nextPackId = Prefs.GetInt("packID") + 1;
        Prefs.SetInt("packID", nextPackId);
        data.PutInt("packID", nextPackId);

        AddToActionSaveList(data);
    }

    /// <summary>
    /// Sends the current local values with action getAll; the reply applies the server values once
    /// and unlocks queue replay. It is sent directly, not queued.
    /// </summary>
    public static void GetAllSaveData()
    {
        if (smartFox != null)
        {
            SFSObject data = new SFSObject();
            data.PutInt("coins", mt.money);
            data.PutInt("gold", 0);
            data.PutInt("aims", mt.numHints);

            data.PutInt("level", mt.user1.level);
            data.PutInt("totalexp", mt.total_exp);
            data.PutInt("currentexp", mt.current_exp);
            data.PutInt("levelexp", mt.level_exp);

            data.PutInt("wins", mt.user1.wins);
            data.PutInt("fwins", mt.user1.fwins);
            data.PutInt("goals", mt.user1.goals);
            data.PutInt("countgames", mt.user1.countgames);

            data.PutUtfString("skins", GetSkins());

            data.PutInt("countchamp2", mt.countchamp2);
            data.PutInt("countchamp3", mt.countchamp3);
            data.PutInt("countchamp4", mt.countchamp4);

            data.PutInt("winchamp2", mt.winchamp2);
            data.PutInt("winchamp3", mt.winchamp3);
            data.PutInt("winchamp4", mt.winchamp4);

            data.PutInt("countchamp1day", mt.countchamp1day);
            data.PutInt("countchamp7day", mt.countchamp7day);
            data.PutInt("maxchamp1day", mt.maxchamp1day);
            data.PutInt("maxchamp7day", mt.maxchamp7day);

            data.PutInt("like", mt.like);

            data.PutUtfString("action", "getAll");
            smartFox.Send(new ExtensionRequest("UpdateSaveData", data));
        }
    }

    /// <summary>
    /// Sends at once and drops the item from the queue without waiting for confirmation, unlike
    /// SendSyncSaveData.
    /// </summary>
    public static void SendSaveData(SFSObject item)
    {
        if (smartFox != null && mt.online == true)
        {
            smartFox.Send(new ExtensionRequest("UpdateSaveData", item));
            RemoveFromActionSaveList(item);
        }
    }

    /// <summary>
    /// Leaves the queue untouched; the item is removed only when its confirmation arrives in
    /// onExensionResponse.
    /// </summary>
    public static void SendSyncSaveData(SFSObject item)
    {
        if (smartFox != null && mt.online == true)
        {
            smartFox.Send(new ExtensionRequest("UpdateSaveData", item));
        }
    }

    /// <summary>
    /// Sends and removes the item immediately; gem changes have no confirmation step.
    /// </summary>
    public static void SendGemsData(SFSObject item)
    {
        if (smartFox != null && mt.online == true)
        {
            smartFox.Send(new ExtensionRequest("setGems", item));
            RemoveFromActionSaveListGems(item);
        }
    }

    /// <summary>
    /// Checks the isBuy- flags for four prefixes with indices 0 to 49 and joins the owned names
    /// with a trailing ";", such as "easy0;flags3;". Only these 200 names are reported.
    /// </summary>
    static string GetSkins()
    {
        string skins = string.Empty;

        for (int i = 0; i < 50; i++)
        {
            string sk = "easy" + i;
            if (PlayerPrefs.GetInt("isBuy-" + sk) > 0)
            {
                skins = skins + sk + ";";
            }

            sk = "flags" + i;
            if (PlayerPrefs.GetInt("isBuy-" + sk) > 0)
            {
                skins = skins + sk + ";";
            }

            sk = "d3D" + i;
            if (PlayerPrefs.GetInt("isBuy-" + sk) > 0)
            {
                skins = skins + sk + ";";
            }

            sk = "premium" + i;
            if (PlayerPrefs.GetInt("isBuy-" + sk) > 0)
            {
                skins = skins + sk + ";";
            }
        }
        return skins;
    }

    /// <summary>
    /// A coroutine, so it must be started with StartCoroutine. It sends the current token's user_id
    /// and level_exp in a GET request and prints the response text.
    /// </summary>
    public IEnumerator vkLevelLenta()
    {
        WWW www = new WWW("http://203.0.113.4/vkfootball.php?user_id=" + VkApi.currentToken.user_id + "&level=" + mt.level_exp);
        yield return www;
        print(www.text);
    }

    /// <summary>
    /// Wrapper read from "getUsersId" replies through GetClass.
    /// </summary>
    public class users
    {
        public User user;
    }

    /// <summary>
    /// Entry of UserList. online is set only by getUsersOnline, and photo is not filled anywhere
    /// here.
    /// </summary>
    public struct Users
    {
        public int id;
        public string Name;
        public bool online;
        public byte[] photo;
    }
}
