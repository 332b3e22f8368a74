/*
 * Holds one room of a map: four wall values, placed objects with x positions, doll part numbers, a
 * wooden-doll flag, start and goal points, an attribute, an event room ID and a phone position.
 * Callers fill a room through the Set and Add methods, and the getters hand out new arrays, so
 * changing a returned array leaves the room's lists untouched. There are two binary forms. write
 * and read use a fixed field order with no markers. Write2 and Read2 tag each field with '[' and a
 * key and end with ']', and MapTemplate uses this form for each room. Both readers append to the
 * existing lists, so a room should be new or released before reading.
 */
using UnityEngine; 
 using System.Collections.Generic; 
 using System.IO; 
 
 public class DataRoom 
 { 
 	/*設置家具データ_2014/09/25 決め打ちパラメーターから汎用パラメーターに変更*/ 
 	private List<DataObject>	objectList = new List<DataObject>(); 
 	
 	/*床上のアイテム_2014/09/25 決め打ちパラメーターから汎用パラメーターに変更*/ 
 	private float				iapPhonePosition; 
 	
 	/*壁パラメーター　0:上 1:右 2:下 3:左 */ 
 	private int[]				wall = new int[4]; 
 	
 	//部品リスト 
 	private List<int>				partsOfDollList = new List<int>(); 
 	//木人形存在 
 	private bool				bSetWoodenDoll = false;		/* 回復人形 */ 
 	//スタート、ゴール時の位置_2014/09/25 決め打ちパラメーターから汎用パラメーターに変更 
 	private POINT				startPoint = POINT.zero; 
 	private POINT				goalPoint = POINT.zero; 
 	//@暗くて見えない、ロビーに戻れない、たとえば、@ 
 	private ROOM_ATTRIBUTE		attribute = ROOM_ATTRIBUTE.DEFAULT; 
    private int					eventRoomID;	//idマップパターン判断 


    /// <summary>
    /// パーツ番号リストの返還
    /// </summary>
    public int[] PartsnumbersOfDoll
    {
        get
        {
            // Each get builds a new array from the list, so an empty list gives a zero-length
            // array and edits to the result do not reach the room.
            int[] partsNumbers=new int[partsOfDollList.Count];
            partsOfDollList.CopyTo(partsNumbers);
            return partsNumbers;
        }
    }
   
   //=============================================部屋データの設定============================

 //部屋の１枚のデータの設定 
 public DataRoom() {} 
 /// <summary>
 /// Only the start point is set here; the goal point stays at POINT.zero and the lists start empty.
 /// </summary>
 public DataRoom(int x, int y) {  
 	SetStartPoint(x, y); 
 } 

 //壁ひとつ分データ設定する 
 public void SetArrondWalls(int upWall, int rightWall, int downWall, int leftWall)  
 { 
 	wall[RoomConstants.UP] = upWall; 
 	wall[RoomConstants.RIGHT] = rightWall; 
 	wall[RoomConstants.DOWN] = downWall; 
 	wall[RoomConstants.LEFT] = leftWall; 
 } 

 //壁ひとつずつ設定する 
 public void SetWall(int dir, int type) 
 { 
 	wall[dir] = type; 
 } 

 public int[] GetWall() 
 { 
 	int[] wallTemp = new int[4]; 
 	wall.CopyTo(wallTemp, 0); 
 	return  wallTemp; 
 } 

 //家具の設定 
 //家具の追加 
 public void SetGeneralObject (DataObject generalObj) 
 { 
 	objectList.Add(generalObj); 
 } 

 /// <summary>
 /// Wraps the values in a new DataObject and appends it; duplicates are not checked, so the same
 /// values added twice give two entries.
 /// </summary>
 public void SetGeneralObject(int type, float postion_x) 
 { 
 	DataObject generalObj = new DataObject(); 
 	generalObj.SetObject(type, postion_x); 
 	SetGeneralObject(generalObj); 
 } 

 //家具の取得　家具リストをすべて返す 
 public DataObject[] GetGeneralObject( ) { 
 	// The array is new, but its elements are the same DataObject references the room holds.
 	DataObject[] genaralTemp = new DataObject[objectList.Count]; 
 	objectList.CopyTo( genaralTemp, 0); 
 	return genaralTemp; 
 } 

 //スマフォ位置の設定 
 public void SetIAP_PhonePostion(float postion_x) 
 { 
 	iapPhonePosition = postion_x; 
 } 

 //スマフォ位置の取得 
 public float GetIAP_PhonePostion() 
 { 
 	return iapPhonePosition; 
 } 

 //パーツ人形の設定 
 public void AddPartsOfDoll(int number) 
 { 
 	partsOfDollList.Add(number); 
 } 

 //回復人形の設定 
 public bool WoodenDoll 
 { 
 	get 
 	{ 
 		return bSetWoodenDoll; 
 	} 
 	set 
 	{ 
 		bSetWoodenDoll = value; 
 	} 
 } 

 //start地点を設定する 
 public void SetStartPoint(int x, int y) 
 { 
 	startPoint.x = x;  
 	startPoint.y = y; 
 } 

 //start地点を設定する 
 public void SetStartPoint(POINT point) 
 { 
 	SetStartPoint(point.x, point.y); 
 } 

 //start地点を取得する 
 public POINT GetStartPoint() 
 { 
 	return startPoint; 
 } 

 //goal地点を設定する 
 public void SetGoalPoint(int x, int y) 
 { 
 	goalPoint.x = x;  
 	goalPoint.y = y; 
 } 

 //goal地点を設定する 
 public void SetGoalPoint(POINT point) 
 { 
 	SetGoalPoint(point.x, point.y); 
 } 

 //goal地点を取得する 
 public POINT GetGoalPoint() 
 { 
 	return goalPoint; 
 } 

 //この部屋のアトリビュートの設定 
 public void SetAttribute(ROOM_ATTRIBUTE setAttribute) 
 { 
 	attribute = setAttribute; 
 } 

 //この部屋のアトリビュートの取得 
 public ROOM_ATTRIBUTE GetAttribute() 
 { 
 	return attribute; 
 } 

    //ID設定
    public void SetEventRoomID(int id)
    {
        eventRoomID = id;
        Debug.Log("SetEvent Room ID : " + eventRoomID);
    }

    public int GetEventRoomID()
    {
        return eventRoomID;
    }

 //======================================部屋全体の複写と解放================================= 

 //この部屋のデータを解放 
 public void Release() 
 { 
 	// Returns every field to its construction-time default so the instance can be reused; read and
 	// Read2 only append to the lists, so without this clear a reused room would double its objects
 	// and parts.
 	wall[0] = 0; 
 	wall[1] = 0; 
 	wall[2] = 0; 
 	wall[3] = 0; 
 	objectList.Clear (); 
 	partsOfDollList.Clear(); 
 	bSetWoodenDoll = false; 
 	startPoint = (POINT)Vector2.zero; 
 	goalPoint = (POINT)Vector2.zero; 
 	attribute = ROOM_ATTRIBUTE.DEFAULT; 
 	eventRoomID = 0; 
 	iapPhonePosition = 0; 
 } 

 /// <summary>
 /// Clears only the objects; walls, parts and points keep their values.
 /// </summary>
 public void ClearGeneralObjectList () 
 { 
 	objectList.Clear (); 
 } 

 /// <summary>
 /// Untagged layout: four wall ints, then the object count followed by an ID int and a position
 /// float per object, then the part count followed by the part ints, then the doll bool, start x
 /// and y, goal x and y, the attribute int and the event ID int. read must consume exactly this
 /// order, so a field added here has to go in at the same place there.
 /// </summary>
 public void write(BinaryWriter bw) 
 { 
 	for (int i = 0; i < 4; i++) 
 	{ 
 		bw.Write(wall[i]); 
 	} 

 	bw.Write(objectList.Count); 
 	foreach (DataObject obj in objectList) 
 	{ 
 		bw.Write(obj.ID); 
 		bw.Write(obj.PositionX); 
 	} 

 	bw.Write(partsOfDollList.Count); 
 	foreach (int partsNumber in partsOfDollList) 
 	{ 
 		bw.Write(partsNumber); 
 	} 

 	bw.Write(bSetWoodenDoll); 

 	bw.Write(startPoint.x); 
 	bw.Write(startPoint.y); 
 	bw.Write(goalPoint.x); 
 	bw.Write(goalPoint.y);	 

 	bw.Write((int)attribute); 
    bw.Write(eventRoomID);
 } 

 public void Write2(BinaryWriter bw) 
 { 
 	// Each section is a '[' char, a length-prefixed key string and its values, so Read2 can find
 	// fields by key in any order; for example the start section is '[', "start", x, y.
 	bw.Write('['); 
 	bw.Write("wallInfo"); 
 	for (int i = 0; i < 4; i++) 
 		bw.Write(wall[i]);  

 	bw.Write('['); 
 	bw.Write("objectList"); 
 	bw.Write(objectList.Count); 
 	foreach (DataObject obj in objectList) 
 	{ 
 		bw.Write(obj.ID); 
 		bw.Write(obj.PositionX); 
 	} 

 	bw.Write('['); 
 	bw.Write("dollPartsCount"); 
 	bw.Write(partsOfDollList.Count); 
 	foreach (int partsNumber in partsOfDollList) 
 	{ 
 		bw.Write(partsNumber); 
 	} 

 	bw.Write('['); 
 	bw.Write("woodenDoll"); 
 	bw.Write(bSetWoodenDoll); 

 	bw.Write('['); 
 	bw.Write("start"); 
 	bw.Write(startPoint.x); 
 	bw.Write(startPoint.y); 

 	bw.Write('['); 
 	bw.Write("goal"); 
 	bw.Write(goalPoint.x); 
 	bw.Write(goalPoint.y); 

 	bw.Write('['); 
 	bw.Write("attribute"); 
 	bw.Write((int)attribute); 

 	bw.Write('['); 
 	bw.Write("IAP_PhonePositon"); 
 	bw.Write(iapPhonePosition); 

 	bw.Write('['); 
 	bw.Write("eventRoomID"); 
 	bw.Write(eventRoomID); 

 	// Written as a string, so the stream gets a one-byte length prefix before the ']' character;
 	// Read2 reads that prefix as a char that is not '[' and skips it before it meets ']'.
 	bw.Write("]"); 
 } 

 public void Read2(BinaryReader br) 
 { 
 	char condition = ']'; 
 	char current; 
 	// Reads one char at a time until ']': chars other than '[' are skipped, and each '[' starts a
 	// key whose case reads that section's values. If the stream ends before ']', ReadChar throws
 	// EndOfStreamException.
 	while (condition != (current = br.ReadChar())) 
 	{ 
 		if (current == '[') 
 		{ 
 			string key = br.ReadString(); 
 			switch (key) 
 			{ 
 			case "wallInfo": 
 				for (int i = 0; i < 4; ++i) 
 					wall[i] = br.ReadInt32(); 

 				break; 

 				case "objectList": 
 					// count is reused by the doll parts case below; a count of zero or less reads
 					// no entries.
 					int count = br.ReadInt32(); 
 					for (int i = 0; i < count; ++i) 
 					{ 
 						DataObject obj = new DataObject(); 
 						obj.SetObject(br.ReadInt32(), br.ReadSingle()); 
 						objectList.Add(obj); 
 					} 

 				break; 

 				case "dollPartsCount": 
 					count = br.ReadInt32(); 
 					for (int i = 0; i < count; ++i) 
 					{ 
 						partsOfDollList.Add(br.ReadInt32()); 
 					} 

 				break; 

 				case "woodenDoll": 
 				bSetWoodenDoll = br.ReadBoolean( ); 
 					break; 

 				case "start": 
 					startPoint.x = br.ReadInt32(); 
 					startPoint.y = br.ReadInt32(); 
 					break; 

 				case "goal": 
 					goalPoint.x = br.ReadInt32(); 
 					goalPoint.y = br.ReadInt32(); 
 					break; 

 				case "attribute": 
 					// The cast accepts any int, so a value outside DEFAULT and BETIED is stored
 					// unchanged.
 					attribute = (ROOM_ATTRIBUTE)br.ReadInt32(); 
 					break; 

 				case "IAP_PhonePositon": 
 					iapPhonePosition = br.ReadSingle(); 
 					break; 

			//idマップパターン判断 
 				case "eventRoomID": 
 					eventRoomID = br.ReadInt32();; 
 					break; 
 			} 
 		} 
 	} 

 	return; 
 }//Read2  



 /// <summary>
 /// Mirrors write field by field; it appends to the lists and leaves iapPhonePosition with whatever
 /// value it already had.
 /// </summary>
 public void read(BinaryReader br) 
 { 
 	Debug.Log("Read Map : "); 
 	for (int i = 0; i < 4; i++) 
 	{ 
 		wall[i] = br.ReadInt32(); 
 	} 

 	int count = br.ReadInt32(); 
 	for (int i = 0; i < count; i++) 
 	{ 
 		DataObject obj = new DataObject(); 
 		obj.SetObject(br.ReadInt32(), br.ReadSingle()); 
 		objectList.Add(obj); 
 	} 

 	count = br.ReadInt32(); 
 	for (int i = 0; i < count; i++) 
 	{ 
 		partsOfDollList.Add(br.ReadInt32()); 
 	} 

 	bSetWoodenDoll = br.ReadBoolean(); 
 	startPoint.x = br.ReadInt32(); 
 	startPoint.y = br.ReadInt32(); 
 	goalPoint.x = br.ReadInt32(); 
 	goalPoint.y = br.ReadInt32(); 
 	attribute = (ROOM_ATTRIBUTE)br.ReadInt32(); 

 	eventRoomID = br.ReadInt32(); 
 	Debug.Log("Read : " + eventRoomID); 
 } 

 /* 
 *パージング用テスト情報データ出力関数 
 */  
 public void RoomInformation() 
 {  
 	// Logs each field on its own line; objects and parts give one line per entry and none when
 	// their lists are empty.
 	Debug.Log("wall:" + wall[0] + " " + wall[1] + " " + wall[2] + " " + wall[3]);  
 	foreach (DataObject obj in objectList) 
 	{   
 		Debug.Log("object" + obj.ID + " " + obj.PositionX);  
 	}  

 	foreach (int partsNumber in partsOfDollList) 
 	{   
 		Debug.Log("doll:" + partsNumber);  
 	}  

 	Debug.Log("woodenDoll:" + bSetWoodenDoll); 
 	Debug.Log("start:" + startPoint.x + " " + startPoint.y);  
 	Debug.Log("goal:" + goalPoint.x + " " + goalPoint.y);  
 	Debug.Log("attribute:" + attribute.ToString());  
 	Debug.Log("event room ID : " + eventRoomID);
 }  


 /// <summary>
 /// Every writer stores this as its int value and both readers cast it back, so member order fixes
 /// the saved numbers: DEFAULT is 0 and BETIED is 1.
 /// </summary>
 public enum ROOM_ATTRIBUTE 
 { 
 	DEFAULT, 
 	BETIED, 
 } 
 } 



 /// <summary>
 /// Holds one placed object's ID and x position; both are set only through SetObject and read
 /// through the properties.
 /// </summary>
 public class DataObject 
 { 
 	public void SetObject(int id, float positon_x)  
 	{ 
 		this._id = id; 
 		this._x = positon_x; 
 	} 

 	//引数がなければデフォルト 
 	public void SetObject(int id) 
 	{ 
 		// Delegates with position 0.
 		SetObject(id, 0.0f); 
 	} 

 	private int		_id; 
 	public int	ID   { 
 		get{ return _id; } 
 	} 

 	private float _x;	 
 	public float	PositionX { 
 	   get { return _x; } 
 	} 
 } 
