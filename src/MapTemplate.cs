/*
 * Describes one stage map and saves or loads it as a tagged binary file. SetMapFilepath builds the
 * file path from theme, stage and map type. CreateStage serialises the map settings and every room
 * into a memory stream that the file manager saves. LoadStage resets the fields, loads the stream
 * and parses it back. Each setting is written as '<', a key string and its ints, rooms follow
 * under roomInfo in DataRoom's Write2 form, and '>' ends the file.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class MapTemplate
{
 private string mFilepath;
 private int width = 1;
 private int height = 1;
 public int startRoomId = 0;
 public int exitRoomId = 0;
 public int backGrooundImageID = 0;
 private HeroCostume stageCostume = HeroCostume.DEFAULT;
 private POINT mapBGPoint = POINT.zero;

 //中央パズル条件(簡易状態 リファクタ済み)
 public int getPuzzleCondtionCount1 = 0;
 public int getPuzzleCondtionCount2 = 0;
 public int getPuzzleCondtionCount3 = 0;

 /*アイテムを使用しなくてもクリアできる指定数*/
 public int minRoomMove   = 0;	//移動せずにクリアできるマップ移動数
 public int minObjectUse  = 0;	//アイテムを使わずにクリアできる数
 public int minHeroMove   = 0;	//カートを動かず移動できる数
 /// <summary>
 /// Saved under the key maxItemUseCount and also exposed through DefaultItemUseCount.
 /// </summary>
 public int m_nDefaultItemUseCount = 0;

 private List<DataRoom> rooms = new List<DataRoom>();
 /// <summary>
 /// SetMapFilepath combines these, and FileName assumes the path starts with the four characters of
 /// m_Forder.
 /// </summary>
 public static readonly string m_Ext = ".map";
 public static readonly string m_Forder = "map/";

 public MapTemplate() {}

 public MapTemplate(int themeLevel,int stageLevel,int mapType=1)
 {
  SetMapFilepath(themeLevel,stageLevel,mapType);
 }	

 /// <summary>
 /// The stored path without its four-character folder prefix "map/".
 /// </summary>
 public string FileName
 {
  // Throws NullReferenceException if no path has been set yet.
  get { return mFilepath.Remove(0, 4); }
 }

 public void SetMapFilepath(int themeLevel,int stageLevel,int mapType=1)
 {
  // Example: theme 3, stage 7, type 1 gives "map/theme3stage07_1.map"; the stage is padded to two
  // digits, the theme is not.
  string path = m_Forder + "theme"  + themeLevel.ToString( ) + "stage" + stageLevel.ToString("00"); 

#region Debug:mapの分岐読み込み
  path += "_" +  mapType.ToString();
#endregion
  mFilepath = path + m_Ext;
 }

 public int Width
 {
  get { return width; }
 }

 public int Height
 {
  get { return height; }
 }

 public HeroCostume Costume
 {
  get { return stageCostume; }	
  set { stageCostume = value; }
 }

 /// <summary>
 /// InitData runs first, so calling this wipes the rooms and every other field InitData resets; set
 /// the size before adding rooms.
 /// </summary>
 public void SetMapSize(int width,int height)
 {
  InitData();
  this.width = width;
  this.height = height;
 }

 public void SetMapBG_StartPoint(int x, int y)
 {
  mapBGPoint.x = x;
  mapBGPoint.y = y;
 }

 public void SetMapBG_StartPoint(POINT point)
 {
  mapBGPoint.x = point.x;
  mapBGPoint.y = point.y;
 }

 public POINT GetMapBG_StartPoint()
 {
  return mapBGPoint;
 }

 public void AddRoom(DataRoom room)
 {
  rooms.Add(room);
 }

 public void ClearRooms()
 {
  rooms.Clear();	
 }

 public DataRoom[] GetRooms()
 {
  DataRoom[] DataRooms = new DataRoom[rooms.Count];
  if (rooms.Count > 0)
   rooms.CopyTo(DataRooms);

  return DataRooms;
 }

 /// <summary>
 /// Shared reset for SetMapSize and LoadStage; minRoomMove, minObjectUse, minHeroMove and
 /// m_nDefaultItemUseCount are not reset here and keep their earlier values.
 /// </summary>
 public void InitData()
 {
  exitRoomId		= 0;
  startRoomId		= 0;
  width			= 1;
  height			= 1;
  backGrooundImageID	= 0;
  mapBGPoint		= POINT.zero;

  getPuzzleCondtionCount1 = 0;
  getPuzzleCondtionCount2 = 0;
  getPuzzleCondtionCount3 = 0;

  stageCostume		= HeroCostume.DEFAULT;
  ClearRooms();
 }

 public bool CreateStage()
 {
  // Returns false only when no path has been set; the map folder under the file manager's parent
  // directory is created before saving.
  if (mFilepath == null) return false;
  CFileManager fileMan = CFileManager.GetInstance;

  CFileManager.CreateDirectory(fileMan.ParentDirectory() + '/' + m_Forder);
  System.IO.MemoryStream stream = new System.IO.MemoryStream();
  System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream);
  WriteStage(writer);

  fileMan.SaveFile(mFilepath, stream);

  stream.Close();

  return true;
 }

 /// <summary>
 /// mapType defaults to 0 here and in LoadStage, but to 1 in the constructor and SetMapFilepath, so
 /// leaving it out gives different file names.
 /// </summary>
 public bool CreateStage(int themeLevel,int stageLevel,int mapType=0)
 {
  SetMapFilepath(themeLevel,stageLevel,mapType);
  return CreateStage();
 }

 /// <summary>
 /// For example WriteForm(bw, "size", 4, 3) writes '&lt;', "size", 4, 3; ReadStage must read the
 /// same number of ints for that key.
 /// </summary>
 private void WriteForm(BinaryWriter bw,string key, params int[] values)
 {
  bw.Write('<');
  bw.Write(key);
  foreach(int value in values)
   bw.Write(value);
 }

 private void WriteStage(BinaryWriter bw)
 {
  if (bw == null)
   Debug.LogError("Not exist BinaryWriter");

  WriteForm(bw, "size", width, height);
  WriteForm(bw, "costume", (int)stageCostume);
  WriteForm(bw, "startRoom", startRoomId);
  WriteForm(bw, "exitRoom", exitRoomId);
  WriteForm(bw, "backGrooundImage",backGrooundImageID);
  WriteForm(bw, "mapBGPoint",mapBGPoint.x,mapBGPoint.y);
  WriteForm(bw, "puzzleConditon1",getPuzzleCondtionCount1);
  WriteForm(bw, "puzzleConditon2",getPuzzleCondtionCount2);
  WriteForm(bw, "puzzleConditon3",getPuzzleCondtionCount3);
  WriteForm(bw, "minRoomMove",minRoomMove);
  WriteForm(bw, "minObjectUse",minObjectUse);
  WriteForm(bw, "minHeroMove",minHeroMove);
  WriteForm(bw, "maxItemUseCount",m_nDefaultItemUseCount);
  
  // The room count comes before the rooms, and ReadStage creates exactly that many DataRooms and
  // calls Read2 on each.
  WriteForm(bw, "roomInfo", rooms.Count);
  foreach (DataRoom room in rooms)
   room.Write2(bw);

  bw.Write('>');
 }

 public bool LoadStage()
 {
  if (mFilepath == null)
   return false;
  // Resets first so rooms from an earlier load are not kept; a false return after this point
  // leaves the map in its reset state.
  InitData();

  CFileManager fileMan = CFileManager.GetInstance;
  System.IO.Stream stream = fileMan.LoadFile(mFilepath);
  
  if (stream == null)
   return false;
  ReadStage(new System.IO.BinaryReader(stream));
  
  stream.Seek(0,System.IO.SeekOrigin.Begin);

  return true;
 }

 public bool LoadStage(int themeLevel,int stageLevel,int mapType=0)
 {
  SetMapFilepath(themeLevel,stageLevel,mapType);
  return LoadStage();
 }

 private void ReadStage(BinaryReader br)
 {
  char condition = '>';
  char current;

  // Scans chars until '>', skipping any that are not '<'; if '>' never comes, ReadChar throws
  // EndOfStreamException at the end of the stream.
  while (condition != (current = br.ReadChar()))
  {
   if (current == '<')
   {
    string key = br.ReadString();
    switch(key)
    {
     case "size":
	width = br.ReadInt32();
	height = br.ReadInt32();
	break;
     case "costume":
	stageCostume = (HeroCostume)br.ReadInt32();
	break;
     case "startRoom":
	startRoomId = br.ReadInt32();
	break;
     case "exitRoom":
	exitRoomId = br.ReadInt32();
	break;
     case "backGrooundImage":
	backGrooundImageID = br.ReadInt32();
	break;
     case "mapBGPoint":
	mapBGPoint.x = br.ReadInt32();
	mapBGPoint.y = br.ReadInt32();
	break;
     case "puzzleConditon1":
	getPuzzleCondtionCount1 = br.ReadInt32();
	break;
     case "puzzleConditon2":
	getPuzzleCondtionCount2 = br.ReadInt32();
	break;
     case "puzzleConditon3":
	getPuzzleCondtionCount3 = br.ReadInt32();
	break;
     case "minRoomMove":
	minRoomMove = br.ReadInt32();
	break;
     case "minObjectUse":
	minObjectUse = br.ReadInt32();
	break;
     case "minHeroMove":
	minHeroMove = br.ReadInt32();
	break;
     case "maxItemUseCount":
	m_nDefaultItemUseCount = br.ReadInt32();
	break;
     case "roomInfo":
	int count = br.ReadInt32();
	for (int i = 0; i < count; ++i)
	{
	 // Each room starts empty, which Read2 needs because it appends to the room's lists.
	 DataRoom room = new DataRoom();
	 room.Read2(br);
	 rooms.Add(room);
	}
	break;
    }
   }
  }

  return;
 }
 
  #region MapTemplate mapType処理

  public int DefaultItemUseCount
  {
   get{return m_nDefaultItemUseCount;}
   set{m_nDefaultItemUseCount = value;}
  }
 #endregion
}
