/*
 * Builds the background grid behind the rooms and dresses its edges with glow. SetGuideBG adds or
 * removes one EmptyBG tile per call and numbers tiles with GameContext.ActivatedRoomCount. Once
 * that count equals the room pool size, it runs LightSettingBG. That pass first hides the glows on
 * edges shared with a neighbouring tile, then places small corner pieces beside the glows that
 * remain. Neighbours and existing pieces are found only by raycasting along z and matching object
 * names.
 */
using UnityEngine;
using System;

public class GameHint {
    public void SetGuideBG(bool show, POINT roomPt, POINT goalPt) {
        if(show) {						// show에 의해 생성
            GameContext gc = GameContext.GetInstance;

            // This is the position of cell (0,0) that centres the grid on the origin. For example,
            // with Width 3, x = -ROOMWIDTH/2 * 2 = -ROOMWIDTH, so columns sit at -ROOMWIDTH, 0 and
            // +ROOMWIDTH. Tiles are placed at z 8, which the raycast depths below rely on.
            Vector3 maxCenterPoint = new Vector3(-Room.ROOMWIDTH/2f * (gc.stage.Width - 1), -Room.ROOMHEIGHT/2f * (gc.stage.Height - 1), 8f);
            Vector3 startTrans = maxCenterPoint + new Vector3(Room.ROOMWIDTH * goalPt.x, Room.ROOMHEIGHT * goalPt.y, 0);

            GameObject emptyBG = UnityEngine.Object.Instantiate(Resources.Load("EmptyBG"), startTrans, Quaternion.identity) as GameObject;
            // The name uses the count before the increment, so the first tile is EmptyBG00 and the
            // second EmptyBG01. The hide branch and LightSettingBG find tiles again by these
            // names.
            emptyBG.name = "EmptyBG" + gc.ActivatedRoomCount.ToString("00");

            RoomManager rm = RoomManager.GetInstance;
            gc.ActivatedRoomCount++;
            // The glow pass runs only on the call that brings the count exactly to the pool size.
            if(gc.ActivatedRoomCount == rm._pool.Count) {			// 모든 룸을 펼쳤을 때
                LightSettingBG(gc.ActivatedRoomCount);
            }
        }
        else {
            GameContext gc = GameContext.GetInstance;
            // Decrementing first yields the name of the latest tile, so tiles are removed in
            // reverse order of creation. DestroyImmediate removes the tile at once rather than at
            // the end of the frame.
            gc.ActivatedRoomCount--;
            UnityEngine.Object.DestroyImmediate(GameObject.Find("EmptyBG" + gc.ActivatedRoomCount.ToString("00")));
        }
    }

    /// <summary>
    /// Walks tiles EmptyBG00 through count - 1 and checks all four directions for each: 1 left, 2
    /// up, 3 right, 4 down.
    /// </summary>
    void LightSettingBG(int count) {
        string st = null;		// EmptyBG
        for(int i=0; i<count; i++) {
            st = "EmptyBG" + i.ToString("00");
            GameObject cntRm = GameObject.Find(st);

            for(int j=1; j<=4; j++) {
                CheckGlow(cntRm, j);
            }
        }

        // The fill pass starts only after every tile's glow check has finished. The fill methods
        // look at which glows are still enabled, and an interleaved order would see glows that a
        // later tile's check hides.
        for(int i=0; i<count; i++) {
            st = "EmptyBG" + i.ToString("00");
            GameObject cntRm = GameObject.Find(st);

            for(int j=1; j<=4; j++) {
                FillBetweenGlows(cntRm, j);
            }
        }
    }

    /// <summary>
    /// Looks one room away from targetBG and, if a tile is there, hides that tile's children whose
    /// names end in the letter for dir. Direction 1 probes +ROOMWIDTH and hides the neighbour's "l"
    /// child, the edge facing targetBG. Directions 2, 3 and 4 mirror this below, to the left and
    /// above. Because every tile runs all four directions, both glows on a shared edge end up
    /// hidden.
    /// </summary>
    void CheckGlow(GameObject targetBG, int dir) {
        Ray ray;

        Vector3 pos = targetBG.transform.position;
        // With the tile at z 8, the ray starts at z 0, and its 10-unit reach passes through the
        // tile depth.
        pos.z -= 8f;

        if(dir == 1) {				// left
            ray = new Ray(pos + new Vector3(Room.ROOMWIDTH, 0, 0), Vector3.forward);
            // 앞으로 10만큼 보낸다. 만약 방에만났다면 글로우제거
        }
        else if(dir == 2) {			// up
            ray = new Ray(pos + new Vector3(0, -Room.ROOMHEIGHT, 0), Vector3.forward);
        }
        else if(dir == 3) {			// right
            ray = new Ray(pos + new Vector3(-Room.ROOMWIDTH, 0, 0), Vector3.forward);
        }
        else {						// down
            ray = new Ray(pos + new Vector3(0, Room.ROOMHEIGHT, 0), Vector3.forward);
        }

        // RaycastAll returns every collider along the ray, not only the nearest one.
        RaycastHit[] raycast = Physics.RaycastAll(ray, 10);
        string dirStr = null;

        foreach(RaycastHit ra in raycast) {
            if(ra.transform.name.StartsWith("EmptyBG")) {
                Transform[] child = ra.transform.GetComponentsInChildren<Transform>();
                foreach(Transform ch in child) {

                    switch(dir) {
                    case 1:
                        dirStr = "l";
                        break;
                    case 2:
                        dirStr = "u";
                        break;
                    case 3:
                        dirStr = "r";
                        break;
                    case 4:
                        dirStr = "d";
                        break;
                    }
                    if(ch.transform.name.EndsWith(dirStr)) {		// l or u or r or d 가진다면
                        ch.renderer.enabled = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Finds the tile one room away in direction dir, using the same probe as CheckGlow. It then
    /// asks that neighbour for corner pieces on the two sides across dir. Left and right probes
    /// check its top and bottom glows, and up and down probes check its right and left glows. The
    /// letter passed selects the corners on the edge facing targetBG. The calls repeat once per
    /// renderer under the neighbour.
    /// </summary>
    void FillBetweenGlows(GameObject targetBG, int dir) {
        Ray ray;

        Vector3 pos = targetBG.transform.position;
        pos.z -= 8f;

        if(dir == 1) {				// left
            ray = new Ray(pos + new Vector3(Room.ROOMWIDTH, 0, 0), Vector3.forward);
        }
        else if(dir == 2) {			// up
            ray = new Ray(pos + new Vector3(0, -Room.ROOMHEIGHT, 0), Vector3.forward);
        }
        else if(dir == 3) {			// right
            ray = new Ray(pos + new Vector3(-Room.ROOMWIDTH, 0, 0), Vector3.forward);
        }
        else {						// down
            ray = new Ray(pos + new Vector3(0, Room.ROOMHEIGHT, 0), Vector3.forward);
        }

        RaycastHit[] raycast = Physics.RaycastAll(ray, 10);

        foreach(RaycastHit ra in raycast) {
            if(ra.transform.name.StartsWith("EmptyBG")) {
                Renderer[] rend = ra.transform.GetComponentsInChildren<Renderer>();
                for(int i=0; i<rend.Length; i++) {

                    switch(dir) {
                    case 1:
                        CheckUpsideFill(ra.transform.gameObject, "l");
                        CheckDownsideFill(ra.transform.gameObject, "l");
                        break;
                    case 2:
                        CheckRightsideFill(ra.transform.gameObject, "u");
                        CheckLeftsideFill(ra.transform.gameObject, "u");
                        break;
                    case 3:
                        CheckUpsideFill(ra.transform.gameObject, "r");
                        CheckDownsideFill(ra.transform.gameObject, "r");
                        break;
                    case 4:
                        CheckRightsideFill(ra.transform.gameObject, "d");
                        CheckLeftsideFill(ra.transform.gameObject, "d");
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// If the room's top glow is still enabled, places a small piece at the top-left corner for "l"
    /// or the top-right corner otherwise, 0.2 nearer on z than the glow. For a room at (x, y), the
    /// "l" piece goes to (x - ROOMWIDTH/2, y + ROOMHEIGHT/2) and is named ui_fill_l.
    /// </summary>
    void CheckUpsideFill(GameObject cntRoom, string dir) {			// left인지 right인지
        if(cntRoom.name.StartsWith("EmptyBG")) {
            Renderer[] rend = cntRoom.GetComponentsInChildren<Renderer>();
            Vector3 offset = Vector3.zero;
            foreach(Renderer rn in rend)
                if(rn.name.EndsWith("glow_u") && rn.enabled) {
                    if(dir.Equals("l")) {
                        offset = new Vector3(cntRoom.transform.position.x - Room.ROOMWIDTH/2f,
                                             cntRoom.transform.position.y + Room.ROOMHEIGHT/2f,
                                             rn.transform.position.z - 0.2f);

                        // If something whose name ends in l or r already sits at that corner, the
                        // method stops scanning this room's renderers, so no second piece is
                        // stacked there.
                        if(CheckFill(offset, "l") || CheckFill(offset, "r")) {
                            break;
                        }

                        GameObject uiFill = UnityEngine.Object.Instantiate(Resources.Load("ui_glow_s"),
                                                        offset,
                                                        Quaternion.identity) as GameObject;
                        // Parenting to the room means DestroyImmediate in SetGuideBG removes the
                        // piece together with its tile.
                        uiFill.transform.parent = cntRoom.transform;
                        uiFill.name = "ui_fill_l";

                    }
                    else {
                        offset = new Vector3(cntRoom.transform.position.x + Room.ROOMWIDTH/2f,
                                             cntRoom.transform.position.y + Room.ROOMHEIGHT/2f,
                                             rn.transform.position.z - 0.2f);

                        if(CheckFill(offset, "l") || CheckFill(offset, "r")) {
                            break;
                        }

                        GameObject uiFill = UnityEngine.Object.Instantiate(Resources.Load("ui_glow_s"),
                                                        offset,
                                                        Quaternion.identity) as GameObject;
                        uiFill.transform.parent = cntRoom.transform;
                        uiFill.name = "ui_fill_r";
                    }
                }
        }
    }

    /// <summary>
    /// Bottom-glow counterpart of CheckUpsideFill: it uses the bottom-left or bottom-right corner
    /// and the same names, and turns the piece 180 degrees about z.
    /// </summary>
    void CheckDownsideFill(GameObject cntRoom, string dir) {
        Renderer[] rend = cntRoom.GetComponentsInChildren<Renderer>();
        Vector3 offset = Vector3.zero;
        foreach(Renderer rn in rend)
            if(rn.name.EndsWith("glow_d") && rn.enabled) {
                if(dir.Equals("l")) {
                    offset = new Vector3(cntRoom.transform.position.x - Room.ROOMWIDTH/2f,
                                         cntRoom.transform.position.y - Room.ROOMHEIGHT/2f,
                                         rn.transform.position.z - 0.2f);

                    if(CheckFill(offset, "l") || CheckFill(offset, "r")) {
                        break;
                    }

                    GameObject uiFill = UnityEngine.Object.Instantiate(Resources.Load("ui_glow_s"),
                                                    offset,
                                                    Quaternion.identity) as GameObject;
                    uiFill.transform.parent = cntRoom.transform;
                    uiFill.name = "ui_fill_l";
                    uiFill.transform.Rotate(Vector3.forward, 180f);

                }
                else {
                    offset = new Vector3(cntRoom.transform.position.x + Room.ROOMWIDTH/2f,
                                         cntRoom.transform.position.y - Room.ROOMHEIGHT/2f,
                                         rn.transform.position.z - 0.2f);

                    if(CheckFill(offset, "l") || CheckFill(offset, "r")) {
                        break;
                    }

                    GameObject uiFill = UnityEngine.Object.Instantiate(Resources.Load("ui_glow_s"),
                                                    offset,
                                                    Quaternion.identity) as GameObject;
                    uiFill.transform.parent = cntRoom.transform;
                    uiFill.name = "ui_fill_r";
                    uiFill.transform.Rotate(Vector3.forward, 180f);
                }
            }
    }

    /// <summary>
    /// For an enabled right glow, places the piece at the top-right corner for "u" and the
    /// bottom-right corner otherwise. It is named ui_fill_u or ui_fill_d and turned 270 degrees.
    /// Here the occupancy test matches names ending in d or u.
    /// </summary>
    void CheckRightsideFill(GameObject cntRoom, string dir) {
        Renderer[] rend = cntRoom.GetComponentsInChildren<Renderer>();
        Vector3 offset = Vector3.zero;

        foreach(Renderer rn in rend)
            if(rn.name.EndsWith("glow_r") && rn.enabled) {
                if(dir.Equals("u")) {
                    offset = new Vector3(cntRoom.transform.position.x + Room.ROOMWIDTH/2f,
                                         cntRoom.transform.position.y + Room.ROOMHEIGHT/2f,
                                         rn.transform.position.z - 0.2f);

                    if(CheckFill(offset, "d") || CheckFill(offset, "u")) {
                        break;
                    }

                    GameObject uiFill = UnityEngine.Object.Instantiate(Resources.Load("ui_glow_s"),
                                                    offset,
                                                    Quaternion.identity) as GameObject;
                    uiFill.transform.parent = cntRoom.transform;
                    uiFill.name = "ui_fill_u";
                    uiFill.transform.Rotate(Vector3.forward, 270f);

                }
                else {
                    offset = new Vector3(cntRoom.transform.position.x + Room.ROOMWIDTH/2f,
                                         cntRoom.transform.position.y  - Room.ROOMHEIGHT/2f,
                                         rn.transform.position.z - 0.2f);

                    if(CheckFill(offset, "d") || CheckFill(offset, "u")) {
                        break;
                    }

                    GameObject uiFill = UnityEngine.Object.Instantiate(Resources.Load("ui_glow_s"),
                                                    offset,
                                                    Quaternion.identity) as GameObject;
                    uiFill.transform.parent = cntRoom.transform;
                    uiFill.name = "ui_fill_d";
                    uiFill.transform.Rotate(Vector3.forward, 270f);
                }
            }
    }

    /// <summary>
    /// Left-glow counterpart: top-left corner for "u", bottom-left otherwise, turned 90 degrees.
    /// </summary>
    void CheckLeftsideFill(GameObject cntRoom, string dir) {
        Renderer[] rend = cntRoom.GetComponentsInChildren<Renderer>();
        Vector3 offset = Vector3.zero;

        foreach(Renderer rn in rend)
            if(rn.name.EndsWith("glow_l") && rn.enabled) {
                if(dir.Equals("u")) {
                    offset = new Vector3(cntRoom.transform.position.x - Room.ROOMWIDTH/2f,
                                         cntRoom.transform.position.y + Room.ROOMHEIGHT/2f,
                                         rn.transform.position.z - 0.2f);

                    if(CheckFill(offset, "d") || CheckFill(offset, "u")) {
                        break;
                    }

                    GameObject uiFill = UnityEngine.Object.Instantiate(Resources.Load("ui_glow_s"),
                                                    offset,
                                                    Quaternion.identity) as GameObject;
                    uiFill.transform.parent = cntRoom.transform;
                    uiFill.name = "ui_fill_u";
                    uiFill.transform.Rotate(Vector3.forward, 90f);

                }
                else {
                    offset = new Vector3(cntRoom.transform.position.x - Room.ROOMWIDTH/2f,
                                         cntRoom.transform.position.y  - Room.ROOMHEIGHT/2f,
                                         rn.transform.position.z - 0.2f);

                    if(CheckFill(offset, "u") || CheckFill(offset, "d")) {
                        break;
                    }

                    GameObject uiFill = UnityEngine.Object.Instantiate(Resources.Load("ui_glow_s"),
                                                    offset,
                                                    Quaternion.identity) as GameObject;
                    uiFill.transform.parent = cntRoom.transform;
                    uiFill.name = "ui_fill_d";
                    uiFill.transform.Rotate(Vector3.forward, 90f);
                }
            }
    }

    /// <summary>
    /// Casts from 8 units back along z toward +z for 10 units and reports whether any hit's name
    /// ends with dir. Only the suffix is compared, so "ui_fill_l" and a name ending in "glow_l"
    /// both satisfy "l".
    /// </summary>
    bool CheckFill(Vector3 pos, string dir) {
        Vector3 rayStart = pos;
        rayStart.z -= 8f;
        Ray ray = new Ray(rayStart, Vector3.forward);

        RaycastHit[] raycast = Physics.RaycastAll(ray, 10);

        foreach(RaycastHit ra in raycast) {
            if(ra.transform.name.EndsWith(dir)) {
                return true;
            }
        }
        return false;
    }
}
