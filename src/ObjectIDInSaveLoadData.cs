/// <summary>
/// セーブデータ中にオブジェクトをこのクラスの値で対応付ける
/// どの値がどのオブジェクトを意味するか、も決めている。
/// </summary>
public static class ObjectIDInSaveLoadData
{
    /// <summary>
    /// Each object type takes the hundreds place of the ID, and the lower two digits (0 to 99) are
    /// left for subtype details, so decoding divides by this value and takes the remainder.
    /// </summary>
    private const int rate = 100; // object typeに掛ける定数
    private const int unbrokenObj = 1;
    private const int brokenObj = 2;
    /// <summary>
    /// ROOMOBJECTクラスをIDに対応つける
    /// </summary>
    /// <param name="roomOjbect">クラス</param>
    /// <returns>ID</returns>
    //RoomObjectの継承クラスとObjectID一覧
    public static int ConvertTypeToDataID(RoomObject roomOjbect)
    {
        RoomObject.ObjectType type = roomOjbect.GetObjectType();
        // Types with no case below keep this bare multiple of rate. For example, type 4 gives 400.
        int result = (int)type * rate;
        switch (type)
        {
            case RoomObject.ObjectType.Phone:
                Phone phone = (roomOjbect as Phone);
                // The subtype goes in the tens digit. For example, type 3 with phoneType 2 gives
                // 300 + 20 = 320.
                result += phone.phoneType * 10;
                break;
            case RoomObject.ObjectType.Closet:
                Closet closet = (roomOjbect as Closet);
                result += closet.closetType * 10;
                break;
            case RoomObject.ObjectType.Mirror:
                Mirror mirror = (roomOjbect as Mirror);
                result += mirror.mirrorType * 10;
                break;
            case RoomObject.ObjectType.Compass:
                Compass compass = (roomOjbect as Compass);
                result += compass.compassType * 10;
                break;
            case RoomObject.ObjectType.Key:
                Key key = (roomOjbect as Key);
                // Unlike the other cases, the key type is added without multiplying by 10, so it
                // fills the lower two digits directly.
                result += key.KeyType;
                break;
            case RoomObject.ObjectType.Ventilator:
                Ventilator ventilator = (roomOjbect as Ventilator);
                result += ventilator.ventilatorType * 10;
                // The units digit records the gas state. For example, type 5 with ventilatorType 1
                // gives 510 without gas and 511 with gas.
                if (ventilator.IsExistGas)
                {
                    result += unbrokenObj;
                }
                break;
            case RoomObject.ObjectType.VentilatorSwitch:
                VentilatorSwitch vSwitch = (roomOjbect as VentilatorSwitch);
                result += vSwitch.ventilatorType * 10;
                break;
             default:
                break;
        }

        return result;
    }
    /// <summary>
    /// SaveLoadDataのObjとデータから、ObjectTypeを求める
    /// </summary>
    /// <param name="dataID">SaveLoadDataのObj形式</param>
    /// <returns>オブジェクトタイプ</returns>
    public static RoomObject.ObjectType ConvertDataIDToType(int dataID)
    {
        int temp;
        return ConvertDataIDToType(dataID, out temp);
    }
    /// <summary>
    /// LoadDataからObjectTypeを求める。IDもしくは加味情報は二つ目の引数へ。
    /// </summary>
    /// <param name="dataID">SaveLoadDataのObj形式</param>
    /// <param name="extraType"> 添え字によって分類された追加情報</param>
    /// <returns>オブジェクトタイプ</returns>
    public static RoomObject.ObjectType ConvertDataIDToType(int dataID, out int extraType)
    {
        // The remainder returns the lower two digits added by ConvertTypeToDataID. For example,
        // 511 gives 11, which the caller splits back into subtype and state.
        extraType = dataID % rate;
        // Integer division drops the lower two digits, so 511 gives type 5.
        int typeInt = dataID / rate;
        return (RoomObject.ObjectType)typeInt;
    }
}
