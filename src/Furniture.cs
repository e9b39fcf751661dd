/*
 * Lets the player place furniture in a room, settle it onto allowed surfaces, change the wall and
 * floor tiles, delete pieces and save or load each room's layout. CreateItem builds a prefab
 * instance, adds it to furnitureList and hands it to DropItem. DropItem either deletes the piece
 * when something on layer 12 overlaps the delete circle, or queues it in droppedItemsList. Each
 * frame, Update pushes every queued piece away from forbidden background colliders until its
 * RoomPosition rule holds. Then SetZPos gives it the frontmost depth and removes it from the
 * queue. Start must run first, because every other method relies on the colliders and edit sprites
 * it looks up; Load also runs from Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System;
public class Furniture : MonoBehaviour
{
    /// <summary>
    /// Used only to play the delete sound in DropItem.
    /// </summary>
    Audio audio;

    public Transform itemPref;
    /// <summary>
    /// Background zones; Update tests each dropped item's bounds against these every frame to
    /// decide whether it may rest or must be pushed.
    /// </summary>
    private Collider2D collWallFront;
    private Collider2D collWallLeft;
    private Collider2D collWallRight;
    private Collider2D collFloor;
    private Collider2D collMiddle;
    private Collider2D collMenu;
    private Collider2D collBottom;
    private Collider2D collCeiling;
    private Collider2D collMenuLeft;
    /// <summary>
    /// Delete zone. Start places it near the right edge of the screen, and DropItem tests it with
    /// an overlap circle of this radius.
    /// </summary>
    private CircleCollider2D collDELETE;
    /// <summary>
    /// Receives the "tDelete" trigger when DropItem deletes a piece.
    /// </summary>
    private Animator animDel;
    /// <summary>
    /// The SpriteRenderers on wallEdit and floorEdit show the chosen wall and floor tiles.
    /// CreateItem and Load swap them.
    /// </summary>
    private Transform wallEdit;
    private Transform floorEdit;
    private string _data;
    /// <summary>
    /// Static, so every Furniture instance shares it. Each created or loaded piece takes the
    /// current value as its name prefix and then increments it, so names in furnitureList stay
    /// distinct.
    /// </summary>
    public static int IDcounter = 0;
    /// <summary>
    /// CreateItem refuses new furniture once furnitureList holds this many entries; wall and floor
    /// tile changes return before this check and are never limited.
    /// </summary>
    private int maxElemNo = 50;

    /// <summary>
    /// Per-room save record written by Save with BinaryFormatter; wallTexName and floorTexName hold
    /// menu keys, not sprite names.
    /// </summary>
    [System.Serializable]
    public class RoomData
    {
        public int room;
        public List<RoomItem> saveFurnitureList = new List<RoomItem>();
        public string wallTexName = string.Empty;
        public string floorTexName = string.Empty;
    }
    /// <summary>
    /// One placed piece. Item and roomPosition are NonSerialized, so after loading they are rebuilt
    /// from Key. RBZ is the stacking rank, and the piece's z is RBZ * stepZ.
    /// </summary>
    [System.Serializable]
    public class RoomItem
    {
        public string ID;
        [System.NonSerialized]
        public Transform Item;
        [System.NonSerialized]
        public RoomPosition roomPosition;
        public string Key;
        public float LocationX;
        public float LocationY;
        public float LocationZ;
        public bool bMove;
        public CollBG collBG;
        public int RBZ;

    }
    /// <summary>
    /// One flag per background collider, recomputed each frame while the piece is still moving.
    /// </summary>
    [System.Serializable]
    public struct CollBG
    {
        public bool wall;
        public bool mid;
        public bool floor;
        public bool left;
        public bool right;
        public bool bottom;
        public bool top;
        public bool ceiling;

    }
    /// <summary>
    /// Limits what Load will deserialize to the room types below; any other type named in the file
    /// throws SerializationException, which ends Load after its finally block closes the file.
    /// </summary>
    private sealed class RoomDataBinder : System.Runtime.Serialization.SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Rebuilds the assembly-qualified name; Type.GetType returns null for an unknown name,
            // which fails the comparison and reaches the throw.
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == typeof(RoomData) || type == typeof(RoomItem) || type == typeof(CollBG) || type == typeof(List<RoomItem>) || type == typeof(RoomItem[]))
                return type;
            throw new System.Runtime.Serialization.SerializationException("Unexpected type in room data: " + typeName);
        }
    }
    /// <summary>
    /// Every piece in the room, settled or not; this list is what Save writes.
    /// </summary>
    private List<RoomItem> furnitureList = new List<RoomItem>();
    /// <summary>
    /// Pieces still settling; each entry is also in furnitureList, and it is removed once its
    /// placement rule holds.
    /// </summary>
    private List<RoomItem> droppedItemsList = new List<RoomItem>();
    /// <summary>
    /// Depth per rank: higher ranks get more negative z, e.g. RBZ 3 gives z = -0.3.
    /// </summary>
    float stepZ = -0.1f;
    /// <summary>
    /// Menu keys of the current wall and floor tiles, set by CreateItem or Load and written by
    /// Save.
    /// </summary>
    private string WallSpName = string.Empty;
    private string FloorSpName = string.Empty;
    // Use this for initialization
    void Start()
    {
        // Each named object must exist with the stated collider type; a missing one makes
        // GameObject.Find return null and this lookup throw.
        collWallFront = GameObject.Find("wallCollider").GetComponent<BoxCollider2D>();
        collWallLeft = GameObject.Find("leftWallCollider").GetComponent<BoxCollider2D>();
        collWallRight = GameObject.Find("rightWallCollider").GetComponent<BoxCollider2D>();
        collFloor = GameObject.Find("floorCollider").GetComponent<BoxCollider2D>();
        collMiddle = GameObject.Find("middleCollider").GetComponent<BoxCollider2D>();
        collMenu = GameObject.Find("menuCollider").GetComponent<BoxCollider2D>();
        collBottom = GameObject.Find("bottomCollider").GetComponent<BoxCollider2D>();
        collCeiling = GameObject.Find("ceilingCollider").GetComponent<BoxCollider2D>();
        collMenuLeft = GameObject.Find("menuColliderLeft").GetComponent<BoxCollider2D>();
        collDELETE = GameObject.Find("collDELETE").GetComponent<CircleCollider2D>();
        // Viewport (1, 0.75) is the right edge, three quarters up, 5 units from the camera; the
        // circle is then moved 0.9 units left so it stays on screen.
        collDELETE.transform.position = Camera.main.ViewportToWorldPoint(new Vector3(1f, 0.75f, 5)) - new Vector3(0.9f, 0, 0);
        animDel = collDELETE.gameObject.GetComponent<Animator>();
        wallEdit = GameObject.Find("wallEdit").transform;
        floorEdit = GameObject.Find("floorEdit").transform;
        // StartCoroutine runs dLoad up to its first yield right away, so Load has finished before
        // the next line assigns audio.
        StartCoroutine(dLoad());
        audio = GameObject.Find("AUDIO").GetComponent<Audio>();
    }
    /// <summary>
    /// Runs Load, then waits 0.2 s; nothing follows the wait.
    /// </summary>
    IEnumerator dLoad()
    {
        Load();

        yield return new WaitForSeconds(0.2f);
    }
    void Update()
    {

        // Walks backwards so RemoveAt(a) on a settled piece does not shift the entries still to be
        // visited.
        for (int a = droppedItemsList.Count - 1; a >= 0; a--)
        {

            RoomItem dItem = droppedItemsList[a];
            if (dItem.bMove)
            {

                // Each flag is an axis-aligned bounds overlap, not an exact shape test. The left
                // flag also counts the left menu collider as a side wall.
                dItem.collBG.wall = dItem.Item.GetComponent<Collider2D>().bounds.Intersects(collWallFront.bounds);
                dItem.collBG.left = dItem.Item.GetComponent<Collider2D>().bounds.Intersects(collWallLeft.bounds) || dItem.Item.GetComponent<Collider2D>().bounds.Intersects(collMenuLeft.bounds);
                dItem.collBG.right = dItem.Item.GetComponent<Collider2D>().bounds.Intersects(collWallRight.bounds);
                dItem.collBG.floor = dItem.Item.GetComponent<Collider2D>().bounds.Intersects(collFloor.bounds);
                dItem.collBG.mid = dItem.Item.GetComponent<Collider2D>().bounds.Intersects(collMiddle.bounds);
                dItem.collBG.top = dItem.Item.GetComponent<Collider2D>().bounds.Intersects(collMenu.bounds);
                dItem.collBG.bottom = dItem.Item.GetComponent<Collider2D>().bounds.Intersects(collBottom.bounds);
                dItem.collBG.ceiling = dItem.Item.GetComponent<Collider2D>().bounds.Intersects(collCeiling.bounds);
                // Wall pieces rest only when touching the front wall and none of the edges.
                // Otherwise left pushes +x, right pushes -x, top or ceiling pushes down, and floor
                // or bottom pushes up, at 8 units per second. At 60 fps that is about 0.133 units
                // per frame.
                if (dItem.roomPosition == RoomPosition.Wall)
                {
                    if (dItem.collBG.wall && !dItem.collBG.left && !dItem.collBG.right && !dItem.collBG.floor && !dItem.collBG.top && !dItem.collBG.bottom && !dItem.collBG.ceiling)
                    {
                        SetZPos(dItem);

                        dItem.bMove = false;
                        droppedItemsList.RemoveAt(a);
                    }
                    else
                    {
                        if (dItem.collBG.left)
                        {
                            dItem.Item.position += Time.deltaTime * new Vector3(8, 0, 0);
                        }
                        else if (dItem.collBG.right)
                        {
                            dItem.Item.position += Time.deltaTime * new Vector3(-8, 0, 0);
                        }
                        if (dItem.collBG.top || dItem.collBG.ceiling)
                        {
                            dItem.Item.position += Time.deltaTime * new Vector3(0, -8, 0);
                        }
                        else if (dItem.collBG.floor || dItem.collBG.bottom)
                        {
                            dItem.Item.position += Time.deltaTime * new Vector3(0, 8, 0);
                        }
                        dItem.bMove = true;
                    }
                }
                else if (dItem.roomPosition == RoomPosition.WallNoMid)
                {
                    if (dItem.collBG.wall && !dItem.collBG.mid && !dItem.collBG.left && !dItem.collBG.right && !dItem.collBG.floor && !dItem.collBG.top && !dItem.collBG.bottom && !dItem.collBG.ceiling)
                    {
                        SetZPos(dItem);

                        dItem.bMove = false;
                        droppedItemsList.RemoveAt(a);
                    }
                    else
                    {
                        if (dItem.collBG.left)
                        {
                            dItem.Item.position += Time.deltaTime * new Vector3(8, 0, 0);
                        }
                        else if (dItem.collBG.right)
                        {
                            dItem.Item.position += Time.deltaTime * new Vector3(-8, 0, 0);
                        }
                        if (dItem.collBG.top || dItem.collBG.ceiling)
                        {
                            dItem.Item.position += Time.deltaTime * new Vector3(0, -8, 0);
                        }
                        else if (dItem.collBG.floor || dItem.collBG.bottom || dItem.collBG.mid)
                        {
                            dItem.Item.position += Time.deltaTime * new Vector3(0, 8, 0);
                        }
                        dItem.bMove = true;
                    }

                }
                else if (dItem.roomPosition == RoomPosition.Floor)
                {
                    if (dItem.collBG.floor && !dItem.collBG.left && !dItem.collBG.right && !dItem.collBG.top && !dItem.collBG.bottom && !dItem.collBG.ceiling)
                    {
                        SetZPos(dItem);

                        dItem.bMove = false;
                        droppedItemsList.RemoveAt(a);
                    }
                    else
                    {
                        if (dItem.collBG.left)
                        {
                            dItem.Item.position += Time.deltaTime * new Vector3(8, 0, 0);
                        }
                        else if (dItem.collBG.right)
                        {
                            dItem.Item.position += Time.deltaTime * new Vector3(-8, 0, 0);
                        }
                        if (dItem.collBG.top || !dItem.collBG.floor || dItem.collBG.ceiling)
                        {
                            dItem.Item.position += Time.deltaTime * new Vector3(0, -8, 0);
                        }
                        else if (dItem.collBG.bottom)
                        {
                            dItem.Item.position += Time.deltaTime * new Vector3(0, 8, 0);
                        }
                        dItem.bMove = true;
                    }
                }
                else if (dItem.roomPosition == RoomPosition.FloorNoMid)
                {
                    if (dItem.collBG.floor && !dItem.collBG.mid && !dItem.collBG.left && !dItem.collBG.right && !dItem.collBG.wall && !dItem.collBG.top && !dItem.collBG.bottom)
                    {
                        SetZPos(dItem);

                        dItem.bMove = false;
                        droppedItemsList.RemoveAt(a);
                    }
                    else
                    {
                        if (dItem.collBG.left)
                        {
                            dItem.Item.position += Time.deltaTime * new Vector3(8, 0, 0);
                        }
                        else if (dItem.collBG.right)
                        {
                            dItem.Item.position += Time.deltaTime * new Vector3(-8, 0, 0);
                        }
                        if (dItem.collBG.top || dItem.collBG.wall || dItem.collBG.mid)
                        {
                            dItem.Item.position += Time.deltaTime * new Vector3(0, -8, 0);
                        }
                        else if (dItem.collBG.bottom)
                        {
                            dItem.Item.position += Time.deltaTime * new Vector3(0, 8, 0);
                        }
                        dItem.bMove = true;
                    }
                }
                else if (dItem.roomPosition == RoomPosition.WallAndFloor)
                {
                    if ((dItem.collBG.floor || dItem.collBG.wall) && !dItem.collBG.left && !dItem.collBG.right && !dItem.collBG.top && !dItem.collBG.bottom && !dItem.collBG.ceiling)
                    {
                        SetZPos(dItem);

                        dItem.bMove = false;
                        droppedItemsList.RemoveAt(a);
                    }
                    else
                    {
                        Debug.Log("A4");
                        if (dItem.collBG.left)
                        {
                            dItem.Item.position += Time.deltaTime * new Vector3(8, 0, 0);
                        }
                        else if (dItem.collBG.right)
                        {
                            dItem.Item.position += Time.deltaTime * new Vector3(-8, 0, 0);
                        }
                        if (dItem.collBG.top || dItem.collBG.ceiling)
                        {
                            dItem.Item.position += Time.deltaTime * new Vector3(0, -8, 0);
                        }
                        else if (dItem.collBG.bottom)
                        {
                            dItem.Item.position += Time.deltaTime * new Vector3(0, 8, 0);
                        }
                        dItem.bMove = true;
                    }
                }
                else if (dItem.roomPosition == RoomPosition.Ceiling)
                {

                    if (dItem.collBG.ceiling && !dItem.collBG.left && !dItem.collBG.right && !dItem.collBG.top && !dItem.collBG.bottom)
                    {
                        SetZPos(dItem);

                        dItem.bMove = false;
                        droppedItemsList.RemoveAt(a);
                    }
                    else
                    {
                        if (dItem.collBG.left)
                        {
                            dItem.Item.position += Time.deltaTime * new Vector3(8, 0, 0);
                        }
                        else if (dItem.collBG.right)
                        {
                            dItem.Item.position += Time.deltaTime * new Vector3(-8, 0, 0);
                        }
                        if (dItem.collBG.top)
                        {
                            dItem.Item.position += Time.deltaTime * new Vector3(0, -8, 0);
                        }
                        else if (dItem.collBG.bottom || dItem.collBG.floor || dItem.collBG.wall)
                        {
                            if (!dItem.collBG.ceiling)
                            {
                                dItem.Item.position += Time.deltaTime * new Vector3(0, 8, 0);
                            }
                        }
                        dItem.bMove = true;
                    }
                }
                else
                {
                    SetZPos(dItem);

                    dItem.bMove = false;
                    droppedItemsList.RemoveAt(a);
                }
            }
        }
    }
    /// <summary>
    /// Makes the dropped piece the frontmost. It must be called while the piece is still in
    /// droppedItemsList, so the second loop skips it. Example: ranks 1, 2, 3; dropping the rank-2
    /// piece lowers rank 3 to 2 and leaves 1. The dropped piece then gets 3 (the count) and z =
    /// -0.3.
    /// </summary>
    private void SetZPos(RoomItem droppedItem)
    {

        // Copies the rank from the furnitureList entry whose ID matches the object's name.
        foreach (RoomItem rItem in furnitureList)
        {
            if (rItem.ID == droppedItem.Item.name)
            {
                droppedItem.RBZ = rItem.RBZ;
            }
        }

        foreach (RoomItem rItem in furnitureList)
        {
            // Pieces still settling keep their rank and are not repositioned here.
            if (!droppedItemsList.Contains(rItem))
            {
                if (rItem.RBZ >= droppedItem.RBZ)
                {
                    rItem.RBZ--;
                }
                rItem.Item.position = new Vector3(rItem.Item.position.x, rItem.Item.position.y, rItem.RBZ * stepZ);
                // Positions are copied back into the Location fields so Save stores where pieces
                // really ended up.
                rItem.LocationX = rItem.Item.position.x;
                rItem.LocationY = rItem.Item.position.y;
                rItem.LocationZ = rItem.Item.position.z;
            }
        }
        droppedItem.RBZ = furnitureList.Count;
        droppedItem.Item.position = new Vector3(droppedItem.Item.position.x, droppedItem.Item.position.y, droppedItem.RBZ * stepZ);
        droppedItem.LocationX = droppedItem.Item.position.x;
        droppedItem.LocationY = droppedItem.Item.position.y;
        droppedItem.LocationZ = droppedItem.Item.position.z;
    }
    /// <summary>
    /// Called after a drag ends, and by CreateItem. Deletion matches entries by the transform's
    /// name, while queuing matches by itemID; CreateItem passes the same string for both.
    /// </summary>
    public void DropItem(string itemID, Transform item)
    {
        LayerMask mask = 1 << 12;
        // Tests for any collider on layer 12 (mask 1 << 12) overlapping the delete circle.
        if (Physics2D.OverlapCircle(new Vector2(this.collDELETE.transform.position.x, this.collDELETE.transform.position.y), this.collDELETE.radius, mask)) {
            // Iterates backwards because matches are removed in place.
            for (int i = furnitureList.Count - 1; i >= 0; i--)
            {

                if (furnitureList[i].ID == item.name)
                {
                    droppedItemsList.Remove(furnitureList[i]);
                    furnitureList.RemoveAt(i);
                    // Destroyed after 0.3 s, which leaves the delete animation and sound time to
                    // play.
                    Destroy(item.gameObject, 0.3f);
                    animDel.SetTrigger("tDelete");
                    audio.PlayDelete();
                }

            }
        }
        else
        {
            // The piece is moved to layer 8 before it is queued for settling.
            item.gameObject.layer = 8;
            RoomItem newItem;
            foreach (RoomItem rItem in furnitureList)
            {
                if (rItem.ID == itemID)
                {
                    newItem = rItem;
                    newItem.bMove = true;
                    // A piece dropped again while still settling is not queued twice.
                    if (!droppedItemsList.Contains(newItem))
                        droppedItemsList.Add(newItem);
                }
            }
        }
    }
    /// <summary>
    /// Returns false for a key missing from MenuItems.mitd. Menu 7 and menu 8 change the wall or
    /// floor tile instead of creating furniture. Any other menu value spawns a prefab and returns
    /// true while under the cap.
    /// </summary>
    public bool CreateItem(string key, int menu, Vector3 location)
    {
        if (!MenuItems.mitd.ContainsKey(key))
            return false;
        if (menu == 7)
        {
            // Loads every sprite of the entry's atlas under Resources/wallTiles and picks the one
            // whose name equals the entry's Name; the key is stored only if such a sprite exists.
            Sprite[] SpriteList = Resources.LoadAll<Sprite>("wallTiles/" + MenuItems.mitd[key].Atlas);
            foreach (Sprite sprite in SpriteList)
            {

                if (sprite.name == MenuItems.mitd[key].Name)
                {
                      wallEdit.GetComponent<SpriteRenderer>().sprite = sprite;
                      WallSpName=key;
                    return true;
                }
            }
            return false;
        }
        else if (menu == 8)
        {
            // Same lookup under Resources/floorTiles for the floor tile.
            Sprite[] SpriteList = Resources.LoadAll<Sprite>("floorTiles/" + MenuItems.mitd[key].Atlas);
            foreach (Sprite sprite in SpriteList)
            {

                if (sprite.name == MenuItems.mitd[key].Name)
                {
                    FloorSpName=key;
                    floorEdit.GetComponent<SpriteRenderer>().sprite = sprite;
                    return true;
                }
            }
            return false;
        }
        if (furnitureList.Count < maxElemNo)
        {


            MenuItemData idata = MenuItems.mitd[key];

            GameObject go = (GameObject)Resources.Load("prefabs/" + idata.Name);
            if (go != null)
            {
                Transform trn = Instantiate(go).transform;
                // The piece starts at height 0 and z -5, whatever location.y and location.z are.
                // Update then moves it, and SetZPos replaces its z and Location values.
                trn.position = new Vector3(location.x, 0, -5f);
                // The name is the counter followed by "*" and the key, e.g. counter 4 and key
                // "lamp" give "4*lamp"; this name is also the ID.
                trn.name = Furniture.IDcounter.ToString() + "*" + key;
                Furniture.IDcounter = Furniture.IDcounter + 1;
                var rIt = new RoomItem()
                {
                    ID = trn.name,
                    Item = trn,
                    Key = key,
                    LocationX = location.x,
                    LocationY = location.y,
                    LocationZ = location.z,
                    RBZ = furnitureList.Count + 1,
                    roomPosition = MenuItems.mitd[key].RoomPos

                };
                furnitureList.Add(rIt);
                // Queues the new piece so Update slides it into its allowed zone.
                DropItem(trn.name, trn);
            }
            return true;

        }
        else
        {
            return false;

        }


    }
    /// <summary>
    /// Overwrites rd&lt;room&gt;.dat under persistentDataPath for Interfejs.SelectedRoom.
    /// NonSerialized fields (Item, roomPosition) are not written.
    /// </summary>
    public void Save()
    {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/rd"+Interfejs.SelectedRoom.ToString()+".dat");
        RoomData myroom = new RoomData();
        myroom.room = Interfejs.SelectedRoom;
        myroom.saveFurnitureList = furnitureList;
        myroom.wallTexName = WallSpName;
        myroom.floorTexName = FloorSpName;
        Debug.Log("f&w" + myroom.floorTexName+"  "+myroom.wallTexName);
        bf.Serialize(file, myroom);
        file.Close();
    }
    private void Save_UNITY_WINRT()
    {
    }
    /// <summary>
    /// Text form of a room: floor key, wall key, then one ID|Key|X|Y|Z entry per piece, all
    /// separated by ";". Coordinates use three decimals, e.g. "f1;w2;0*lamp|1.000|-2.500|-0.100".
    /// </summary>
    string SerializeObject(RoomData rd)
    {
        var sb = new System.Text.StringBuilder();
        sb.Append(rd.floorTexName + ";" + rd.wallTexName);

        foreach (var item in rd.saveFurnitureList)
        {
            sb.Append(";");
            sb.Append(item.ID + "|");
            sb.Append(item.Key + "|");
            sb.Append(item.LocationX.ToString("F3") + "|");
            sb.Append(item.LocationY.ToString("F3") + "|");
            sb.Append(item.LocationZ.ToString("F3"));
        }
        Debug.Log(sb.ToString());
        return sb.ToString();
    }
    /// <summary>
    /// Reverses SerializeObject. Null or empty input returns null, and textures are read only when
    /// at least two fields exist. Entries without exactly five parts are skipped, and float.Parse
    /// throws on malformed numbers. RBZ, collBG and roomPosition are left at defaults.
    /// </summary>
    RoomData DeserializeObject(string myData)
    {
        if (myData == null || myData == string.Empty)
            return null;
        var rd = new RoomData();
        string[] itemsString = myData.Split(';');
        if (itemsString.Length >= 2)
        {
            rd.floorTexName = itemsString[0];
            rd.wallTexName = itemsString[1];
        }
        if (itemsString.Length > 2)
        {
            for (int i = 2; i < itemsString.Length; i++)
            {
                string[] itemString = itemsString[i].Split('|');

                if (itemString.Length != 5)
                {
                    continue;
                }


                var ri = new RoomItem();
                ri.ID = itemString[0];
                ri.Key = itemString[1];
                ri.LocationX = float.Parse(itemString[2]);
                ri.LocationY = float.Parse(itemString[3]);
                ri.LocationZ = float.Parse(itemString[4]);
                rd.saveFurnitureList.Add(ri);
            }
        }
        return rd;
    }
    /// <summary>
    /// Restores the selected room. Without a save file it does nothing; a file containing types the
    /// binder rejects throws out of Load.
    /// </summary>
    public void Load()
    {

        RoomData data = null;
        if (File.Exists(Application.persistentDataPath + "/rd" + Interfejs.SelectedRoom.ToString() + ".dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new RoomDataBinder();
            FileStream file = File.Open(Application.persistentDataPath + "/rd" + Interfejs.SelectedRoom.ToString() + ".dat", FileMode.Open);
            try
            {
                data =(RoomData) bf.Deserialize(file);
            }
            finally
            {
                file.Close();
            }
        }
        if(data!=null)
        {
            FloorSpName = data.floorTexName;
            WallSpName = data.wallTexName;
            // A tile key not found in MenuItems.mitd leaves the current sprite in place, though
            // the key is still kept for the next Save.
            if (MenuItems.mitd.ContainsKey(data.wallTexName))
            {
                Sprite[] SpriteList = Resources.LoadAll<Sprite>("wallTiles/" + MenuItems.mitd[data.wallTexName].Atlas);
                foreach (Sprite sprite in SpriteList)
                {

                    if (sprite.name == MenuItems.mitd[data.wallTexName].Name)
                    {
                        wallEdit.GetComponent<SpriteRenderer>().sprite = sprite;
                        break ;
                    }
                }
            }
            if (MenuItems.mitd.ContainsKey(data.floorTexName))
            {
                Sprite[] SpriteList = Resources.LoadAll<Sprite>("floorTiles/" + MenuItems.mitd[data.floorTexName].Atlas);
                foreach (Sprite sprite in SpriteList)
                {

                    if (sprite.name == MenuItems.mitd[data.floorTexName].Name)
                    {
                        floorEdit.GetComponent<SpriteRenderer>().sprite = sprite;
                        break;
                    }
                }
            }
                // Appends to furnitureList; pieces whose key or prefab cannot be found are dropped
                // silently.
                foreach (RoomItem rItem in data.saveFurnitureList)
                {
                    if (MenuItems.mitd.ContainsKey(rItem.Key))
                    {
                        MenuItemData idata = MenuItems.mitd[rItem.Key];
                        GameObject go = (GameObject)Resources.Load("prefabs/" + idata.Name);
                        if (go != null)
                        {
                            Transform trn = Instantiate(go).transform;
                            trn.position = new Vector3(rItem.LocationX, rItem.LocationY, rItem.LocationZ);
                            // Each loaded piece gets a fresh ID from IDcounter; the saved ID is
                            // discarded.
                            trn.name = Furniture.IDcounter.ToString() + "*" + rItem.Key;
                            Furniture.IDcounter = Furniture.IDcounter + 1;
                            var rIt = new RoomItem()
                            {
                                ID = trn.name,
                                Item = trn,
                                Key = rItem.Key,
                                LocationX = rItem.LocationX,
                                LocationY = rItem.LocationY,
                                LocationZ = rItem.LocationZ,
                                RBZ = (int)Math.Round(rItem.LocationZ / stepZ, 0),
                                roomPosition=MenuItems.mitd[rItem.Key].RoomPos

                            };
                            // Loaded pieces are not queued in droppedItemsList, so Update does not
                            // move them.
                            furnitureList.Add(rIt);
                        }
                    }
                }
            
        }
    }

}
