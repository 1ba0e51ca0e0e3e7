/*
 * Builds and runs one lane of traffic. init, or initGuide for the first tutorial roads, spawns
 * walls, six roadside trees, a row of cars, optional holes and pickups at the road's z position
 * borny, and stores them in carMap and wallMap. fixedUpdate is then called each step: it slides
 * every ordinary car sideways by spd, moves a car that passes an edge back behind the previous
 * one, and runs collision checks for the player dino and each NPC. The static lastMode and the
 * diamond counters are shared by every Road, so the order in which roads are initialised changes
 * their direction and their pickups. clear destroys what init created, and desFlag removes the
 * tutorial flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class Road : MonoBehaviour {
    
    /// <summary>
    /// Road index along the run. init uses it to pick difficulty bands, special lines (id mod 30)
    /// and item placement, so it must be set before init is called.
    /// </summary>
    public int id;

    [SerializeField]
    private Transform[] treesPrefb;

    [SerializeField]
    private Transform heartPrefb;

    [SerializeField]
    private Transform goldPrefb;

    [SerializeField]
    private Transform diamondPrefb;

    [SerializeField]
    private Transform[] wallsPrefb;

    [SerializeField]
    private Transform[] carPrefabLow;

    [SerializeField]
    private Transform[] carPrefabMiddle;

    [SerializeField]
    private Transform[] carPrefabHigh;

    [SerializeField]
    private Transform[] carPrefabDino;

    [SerializeField]
    private Transform[] carPrefabIron;

    [SerializeField]
    private Transform carTrex;

    [SerializeField]
    private Transform carIron;

    [SerializeField]
    private Transform holePrefabBlue;

    /// <summary>
    /// Horizontal x bounds of traffic: cars are spawned from one edge to 50 past the other, and a
    /// car moving past the edge in its direction is wrapped back.
    /// </summary>
    [SerializeField]
    private int leftEdge = -120;

    [SerializeField]
    private int rightEdge = 120;

    /// <summary>
    /// World z of this road, copied from the y argument of init or initGuide; every spawned object
    /// is placed relative to it.
    /// </summary>
    public float borny;

    /// <summary>
    /// Anchor for wrapping in fixedUpdate, which places a wrapped car at a gap behind the car
    /// handled just before it; init's car loops set it, since each loop runs at least once.
    /// </summary>
    private Car lastCar;

    /// <summary>
    /// Shared by every Road. Each init flips it, so successive normal roads alternate direction: 0
    /// moves cars toward -x, 1 toward +x.
    /// </summary>
    private static int lastMode = 0;

    /// <summary>
    /// 0 and 1 hold the direction chosen by init; when mode is 2, fixedUpdate moves nothing and
    /// runs no collision checks.
    /// </summary>
    public int mode = 0;

    /// <summary>
    /// Holds the cars, holes, hearts and diamonds of this road. Cars and holes are keyed by a
    /// counter that restarts at 1 in each init, pickups by their hash code; Dictionary.Add throws
    /// on a repeated key.
    /// </summary>
    public Dictionary<int, Car> carMap = new Dictionary<int, Car>();

    /// <summary>
    /// Walls keyed by hash code; they are only checked against a dino whose lastRoad is this road.
    /// </summary>
    public Dictionary<int, Wall> wallMap = new Dictionary<int, Wall>();
    
    /// <summary>
    /// Number of holes spawned when the hole roll succeeds; getHoleNum sets it together with
    /// holeRate.
    /// </summary>
    private int holeNum = 0;

    // tree meshes
    private Transform leftTree0;
    private Transform leftTree1;
    private Transform leftTree2;
    private Transform rightTree0;
    private Transform rightTree1;
    private Transform rightTree2;
    /// <summary>
    /// True on a dino line. init then hides the road object and normally spawns carPrefabDino
    /// instead of normal traffic.
    /// </summary>
    private bool dinoCar = false;

    // guide
    private GameObject flag;

    /// <summary>
    /// Base horizontal step per fixedUpdate from which init derives spd.
    /// </summary>
    private float carSpeed = 0.08f;

    /// <summary>
    /// Percent chance of holes; getHoleNum resets it before each roll.
    /// </summary>
    private int holeRate = 20;

    /// <summary>
    /// Shared counter, raised by one each time initItem spawns a random diamond.
    /// </summary>
    public static int MaxDiamonds = 2;

    /// <summary>
    /// Dino lines are ids whose remainder mod 30 is 25 or 26, e.g. 25, 26, 55, 56.
    /// </summary>
    private bool isDinoLine(int l) {
        if (l < 10) {
            return false;
        }
        if (l%30 == 26) {
            return true;
        }
        if (l%30 == 25) {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Rex lines have remainder 15 mod 30, e.g. 15, 45, 75.
    /// </summary>
    private bool isRexLine(int l) {
        if (l%30 == 15) {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Vel lines have remainder 5 mod 30 from id 10 up, so 35, 65 and 95 count but 5 does not.
    /// </summary>
    private bool isVelLine(int l) {
        if (l < 10) {
            return false;
        }
        if (l%30 == 5) {
            return true;
        }
        return false;
    }


    /// <summary>
    /// Chance out of 50 for the random diamond in initItem. It is shared by all roads, starts at 0,
    /// grows by 5 after each miss and drops to 10 after a hit.
    /// </summary>
    public static int diamondRate = 0;
    // some global variable
    public float spd = 0;
    private float cx = 0;


    private float tx = 0;

    private float ty = 0;

    private float tz = 0;

    /// <summary>
    /// Builds a normal road at z = y, and the order of steps matters. Wall rules and the dino-line
    /// flag come first, then trees, direction and speed, then cars, special cars (which overwrite
    /// spd), holes and items. Tutorial roads go to initGuide instead, which sets borny itself.
    /// </summary>
    public void init(float y) {
        if (Game.inst.needGuide 
         && id < 4
         && Game.inst.gameStatus == 1) {
            initGuide(y);
            return;
        }

        borny = y;

        dinoCar  = false;
        // Wall chance rises by band. Below id 30 it is 50, with at most 2 walls from the first
        // prefabs. It is 60 for ids 30 to 39, 70 for 40 to 49, 80 for 50 to 59 and 90 from 60 on,
        // each with up to 10 walls.
        int wallChance = 50;
        int maxLine = 10;
        int restype = DEF.randomInt(0, wallsPrefb.Length);
        if (id < 30) {
            wallChance = 50;
            maxLine = 2;
            if (id < 5) {
                restype = 0;
            } else if (id < 15) {
                restype = DEF.randomInt(0, 2);
            } else {
                restype = DEF.randomInt(0, 3);
            }
        } else if (id < 40){
            wallChance = 60;
        } else if (id < 50){
            wallChance = 70;
        } else if (id < 60){
            wallChance = 80;
        } else {
            wallChance = 90;
        }

        // some special line
        if (isDinoLine(id)) {
            gameObject.SetActive(false);
            dinoCar = true;
            Game.inst.setGround(borny);
        } else {
            gameObject.SetActive(true);
            dinoCar = false;
        }

        if ((!dinoCar && isDinoLine(id+1))
         || (dinoCar && !isDinoLine(id+1))) {
            restype = 4;
            wallChance = 100;
        }
        // if next line is rex , you should run
        else if ((!isRexLine(id) && isRexLine(id+1))
          ||  (isRexLine(id) && !isRexLine(id+1))) {
            restype = 4;
            wallChance = 100;
        }
        // if next line is vel , you should run
        else if ((!isVelLine(id) && isVelLine(id+1))
              ||  (isVelLine(id) && !isVelLine(id+1))) {
            restype = 4;
            wallChance = 100;
        }

        // get a wall 
        if (DEF.randomInt(0, 100) < wallChance) {
            Transform prefb = wallsPrefb[restype];
            Wall w = prefb.GetComponent<Wall>();
            int maxlen = DEF.randomInt(1, w.maxBorn+1);
            if (maxlen > maxLine) {
                maxlen = maxLine;
            }
            ArrayList r = DEF.randomList(w.bornPoint.Length, DEF.randomInt(1, maxlen+1));
            for (int i = 0; i < r.Count; i++) {
                int k = (int) r[i];
                float bpoint = w.bornPoint[k];
                Vector3 p = new Vector3(bpoint+DEF.random(-w.randRange, w.randRange), 
                                        0f, 
                                        borny+4.15f);

                Transform trans = Instantiate(prefb, p, Quaternion.Euler(new Vector3 (0, 0, 0)));
                w = trans.GetComponent<Wall>();

                wallMap.Add(w.GetHashCode(), w);
            }
        }

        // Three trees per side at growing distances past Game.dino.runRadio keep the scenery
        // outside the running area; clear destroys these six.
        leftTree0 = Instantiate(treesPrefb[DEF.randomInt(0, treesPrefb.Length)], new Vector3(-Game.dino.runRadio-DEF.random(25,35)/10,0,borny+4.2f), Quaternion.Euler (new Vector3 (0, 0, 0)));
        leftTree1 = Instantiate(treesPrefb[DEF.randomInt(0, treesPrefb.Length)], new Vector3(-Game.dino.runRadio-DEF.random(95,155)/10,0,borny+4.2f), Quaternion.Euler (new Vector3 (0, 0, 0)));
        leftTree2 = Instantiate(treesPrefb[DEF.randomInt(0, treesPrefb.Length)], new Vector3(-Game.dino.runRadio-DEF.random(185,250)/10,0,borny+4.2f), Quaternion.Euler (new Vector3 (0, 0, 0)));
        rightTree0 = Instantiate(treesPrefb[DEF.randomInt(0, treesPrefb.Length)], new Vector3(Game.dino.runRadio+DEF.random(25,35)/10,0,borny+4.2f), Quaternion.Euler (new Vector3 (0, 0, 0)));
        rightTree1 = Instantiate(treesPrefb[DEF.randomInt(0, treesPrefb.Length)], new Vector3(Game.dino.runRadio+DEF.random(95,155)/10,0,borny+4.2f), Quaternion.Euler (new Vector3 (0, 0, 0)));
        rightTree2 = Instantiate(treesPrefb[DEF.randomInt(0, treesPrefb.Length)], new Vector3(Game.dino.runRadio+DEF.random(185,250)/10,0,borny+4.2f), Quaternion.Euler (new Vector3 (0, 0, 0)));

        // get car speed
        mode = (lastMode == 0) ? 1 : 0;
        lastMode = mode;
        
        Transform[] preb = carPrefabLow;
        bool aisRexLine = isRexLine(id);
        bool aisVelLine = isVelLine(id);
        // spd grows with id inside each 30-id band, and the caps only bite in the last band. E.g.
        // id 179 gives 0.08 × (1.60 + 29 × 0.02) = 0.1744, clamped to 0.17, while id 149 gives
        // 0.1584. The random factor, Game.spdpct and the prefab multipliers below apply after the
        // cap, so the final value can exceed it.
        if (id < 30) {
            spd = carSpeed * (0.7f + id%30 * 0.01f);
            if (spd > 0.13f) {
                spd = 0.13f;
            }
        } else if (id < 60) {
            spd = carSpeed * (0.85f + id%30 * 0.015f);
            if (spd > 0.14f) {
                spd = 0.14f;
            }
        } else if (id < 90) {
            spd = carSpeed * (1.00f + id%30 * 0.02f);
            if (spd > 0.15f) {
                spd = 0.15f;
            }
        } else if (id < 120) {
            spd = carSpeed * (1.20f + id%30 * 0.02f);
            if (spd > 0.16f) {
                spd = 0.16f;
            }
        } else if (id < 150) {
            spd = carSpeed * (1.40f + id%30 * 0.02f);
            if (spd > 0.17f) {
                spd = 0.17f;
            }
        } else {
            spd = carSpeed * (1.60f + id%30 * 0.02f);
            if (spd > 0.17f) {
                spd = 0.17f;
            }
        }
        spd *= DEF.random(0.75f, 1.0f);
        spd *= Game.spdpct;

        // Rolls below 60 give low prefabs at base speed, rolls below 80 give middle ones at ×1.25,
        // and the rest give high ones at ×1.60. Roads 0–2 always get low prefabs, and roads 3–4
        // never get high ones.
        int rant = DEF.randomInt(0, 100);
        if (rant < 60 || id < 3) {
            preb = carPrefabLow;
        } else if (rant < 80 || id < 5) {
            spd *= 1.25f;
            preb = carPrefabMiddle;
        } else {
            spd *= 1.60f;
            preb = carPrefabHigh;
        }
        
        // Later assignments win. Rex lines use low prefabs, vel lines iron prefabs, and dino lines
        // dino prefabs at ×0.8. A road just before a rex or vel line gets high prefabs at a fixed
        // 0.6 × carSpeed = 0.048.
        if (aisRexLine) {
            preb = carPrefabLow;
        }
        if (aisVelLine) {
            preb = carPrefabIron;
        }

        if (dinoCar) {
            spd *= 0.8f;
            preb = carPrefabDino;
        }


        if (isRexLine(id+1)) {
            spd = carSpeed * 0.6f;
            preb = carPrefabHigh;
        }

        if (isVelLine(id+1)) {
            spd = carSpeed * 0.6f;
            preb = carPrefabHigh;
        }

        // Cars are laid from one edge toward the other in steps from randomInt(15, 30) until x
        // passes the far edge plus 50, so the row covers the whole road; their ids count up from
        // 1.
        int x = leftEdge;
        int carCount = 0;
        if (mode == 0) {
            while(x < rightEdge + 50) {
                x += DEF.randomInt(15, 30);
                Vector3 p = new Vector3(x,0,borny);
                Transform trans = Instantiate(preb[DEF.randomInt(0, preb.Length)], p, Quaternion.Euler (new Vector3 (0, -90, 0)));
                Car c = trans.GetComponent<Car>();
                carCount++;
                c.id = carCount;
                carMap.Add(carCount, c);

                lastCar = c;
                c.speed = -spd;
                c.line = id;
            }
        }
        if (mode == 1) {
            x = rightEdge;
            while(x > leftEdge - 50) {
                x -= DEF.randomInt(15, 30);
                Vector3 p = new Vector3(x,0,borny);
                Transform trans = Instantiate(preb[DEF.randomInt(0, preb.Length)], p, Quaternion.Euler (new Vector3 (0, 90, 0)));
                Car c = trans.GetComponent<Car>();
                carCount++;
                c.id = carCount;
                carMap.Add(carCount, c);
                
                lastCar = c;
                c.speed = spd;
                c.line = id;
            }
        }

        // On a rex line spd becomes 0 after the row is placed, so fixedUpdate leaves the row
        // standing and only the T-rex can hurt through checkRoadConf; each car on the road is then
        // given a random rotation.
        if (isRexLine(id)) {
            spd = 0;
            Vector3 p = new Vector3(DEF.randomInt(-40, 40),0,borny);
            Transform trans = Instantiate(carTrex, p, Quaternion.Euler (new Vector3 (0, -90, 0)));
            Car c = trans.GetComponent<Car>();
            carCount++;
            c.isTrex = true;
            c.id = carCount;
            carMap.Add(carCount, c);
            
            c.speed = -spd;
            c.line = id;

            // all car turn around
            foreach(Car c1 in carMap.Values) {
                float roty = 0;
                if (DEF.randomInt(0, 100) < 50) {
                    roty = c1.transform.position.y + DEF.random(50, 130);
                } else {
                    roty = c1.transform.position.y + DEF.random(-50, -130);
                }
                float rotz = DEF.random(-10, 10);
                c1.transform.rotation = Quaternion.Euler(new Vector3(0, roty, rotz));
            }
        }

        // A vel line likewise stops the row and adds three iron cars at random x. Their isIron
        // flag keeps them able to hurt and makes fixedUpdate call ironLogic.
        if (isVelLine(id)) {
            spd = 0;

            for (int i = 0; i < 3; i++) {
                Vector3 p = new Vector3(DEF.randomInt(-40, 40),0,borny);
                Transform trans = Instantiate(carIron, p, Quaternion.Euler (new Vector3 (0, -90, 0)));
                Car c = trans.GetComponent<Car>();
                carCount++;
                c.isIron = true;
                c.id = carCount;
                carMap.Add(carCount, c);

                c.speed = -spd;
                c.line = id;
            }
        }

        // After getHoleNum, one hole is placed on a roll below 10 from randomInt(0, 100). Holes
        // are Car objects typed MAINHOLE, which the movement, item and landing checks skip.
        getHoleNum();
        if (DEF.randomInt(0, 100) < holeRate) {
            for (int i = 0; i < holeNum; i++) {
                Vector3 p = new Vector3(DEF.randomInt(-25, 25),0.4f,borny);
                Transform trans = Instantiate(holePrefabBlue, p, Quaternion.Euler (new Vector3 (0, 90, 0)));
                Car c = trans.GetComponent<Car>();
                c.type = Car.CAR_TYPE_MAINHOLE;
                carCount++;
                c.id = carCount;
                carMap.Add(carCount, c);
            }
        }

        // Pickups are added last; their hash-code keys sit in the same carMap as the counter-keyed
        // cars.
        initItem();
    }

    /// <summary>
    /// Tutorial layout for roads 0–3: fixed walls, trees and at most one parked car, with spd 0 so
    /// that no ordinary car moves or hurts. It sets neither mode, dinoCar nor items, and skips the
    /// lastMode flip, so the direction of the next normal road depends only on earlier normal
    /// roads.
    /// </summary>
    public void initGuide(float y) {
        borny = y;

        // init wall
        if (id == 2) {
            Transform prefb = wallsPrefb[4];
            Wall w = prefb.GetComponent<Wall>();
            
            ArrayList r = DEF.randomList(w.bornPoint.Length, DEF.randomInt(1, w.maxBorn+1));
            for (int i = 0; i < r.Count; i++) {
                int k = (int) r[i];
                float bpoint = w.bornPoint[k];
                Vector3 p = new Vector3(bpoint+DEF.random(-w.randRange, w.randRange), 
                                        0f, 
                                        borny+4.15f);

                Transform trans = Instantiate(prefb, p, Quaternion.Euler (new Vector3 (0, 0, 0)));
                w = trans.GetComponent<Wall>();

                wallMap.Add(w.GetHashCode(), w);
            }
        }

        // big wall
        if (id == 1) {
            Transform prefb = wallsPrefb[1];
            Vector3 p = new Vector3(0f, 
                                    0f, 
                                    borny+4.15f);

            Transform trans = Instantiate(prefb, p, Quaternion.Euler (new Vector3 (0, 0, 0)));
            Wall w = trans.GetComponent<Wall>();

            wallMap.Add(w.GetHashCode(), w);

            p = new Vector3(-9, 
                                    0f, 
                                    borny+4.15f);

            trans = Instantiate(prefb, p, Quaternion.Euler (new Vector3 (0, 0, 0)));
            w = trans.GetComponent<Wall>();

            wallMap.Add(w.GetHashCode(), w);

            p = new Vector3(-18, 
                                    0f, 
                                    borny+4.15f);

            trans = Instantiate(prefb, p, Quaternion.Euler (new Vector3 (0, 0, 0)));
            w = trans.GetComponent<Wall>();

            wallMap.Add(w.GetHashCode(), w);

            p = new Vector3(9, 
                                    0f, 
                                    borny+4.15f);

            trans = Instantiate(prefb, p, Quaternion.Euler (new Vector3 (0, 0, 0)));
            w = trans.GetComponent<Wall>();

            wallMap.Add(w.GetHashCode(), w);

            p = new Vector3(-27, 
                                    0f, 
                                    borny+4.15f);

            trans = Instantiate(prefb, p, Quaternion.Euler (new Vector3 (0, 0, 0)));
            w = trans.GetComponent<Wall>();

            wallMap.Add(w.GetHashCode(), w);

            p = new Vector3(25, 
                                    0f, 
                                    borny+4.15f);

            trans = Instantiate(prefb, p, Quaternion.Euler (new Vector3 (0, 0, 0)));
            w = trans.GetComponent<Wall>();

            wallMap.Add(w.GetHashCode(), w);

            p = new Vector3(34, 
                                    0f, 
                                    borny+4.15f);

            trans = Instantiate(prefb, p, Quaternion.Euler (new Vector3 (0, 0, 0)));
            w = trans.GetComponent<Wall>();

            wallMap.Add(w.GetHashCode(), w);
        }

        leftTree0 = Instantiate(treesPrefb[DEF.randomInt(0, treesPrefb.Length)], new Vector3(-Game.dino.runRadio-DEF.random(25,35)/10,0,borny+4.2f), Quaternion.Euler (new Vector3 (0, 0, 0)));
        leftTree1 = Instantiate(treesPrefb[DEF.randomInt(0, treesPrefb.Length)], new Vector3(-Game.dino.runRadio-DEF.random(95,155)/10,0,borny+4.2f), Quaternion.Euler (new Vector3 (0, 0, 0)));
        leftTree2 = Instantiate(treesPrefb[DEF.randomInt(0, treesPrefb.Length)], new Vector3(-Game.dino.runRadio-DEF.random(185,250)/10,0,borny+4.2f), Quaternion.Euler (new Vector3 (0, 0, 0)));
        rightTree0 = Instantiate(treesPrefb[DEF.randomInt(0, treesPrefb.Length)], new Vector3(Game.dino.runRadio+DEF.random(25,35)/10,0,borny+4.2f), Quaternion.Euler (new Vector3 (0, 0, 0)));
        rightTree1 = Instantiate(treesPrefb[DEF.randomInt(0, treesPrefb.Length)], new Vector3(Game.dino.runRadio+DEF.random(95,155)/10,0,borny+4.2f), Quaternion.Euler (new Vector3 (0, 0, 0)));
        rightTree2 = Instantiate(treesPrefb[DEF.randomInt(0, treesPrefb.Length)], new Vector3(Game.dino.runRadio+DEF.random(185,250)/10,0,borny+4.2f), Quaternion.Euler (new Vector3 (0, 0, 0)));

        Transform[] preb = carPrefabLow;
        spd = 0;

        int x = leftEdge;
        int carCount = 0;

        // init car
        if (id == 1 || id == 2 || id == 3) {
            Vector3 p = new Vector3(0, 0, borny);
            Transform trans = Instantiate(preb[DEF.randomInt(0, preb.Length)], p, Quaternion.Euler (new Vector3 (0, -90, 0)));
            Car c = trans.GetComponent<Car>();
            carCount++;
            c.id = carCount;
            carMap.Add(carCount, c);

            lastCar = c;
            c.speed = -spd;
            c.line = id;

            // Road 1 uses the noFlag prefab and roads 2 and 3 the goFlag one; road 3 uses the
            // larger offset of -125.
            string str = string.Empty;
            int uiY = 0;
            if (id == 1) {
                uiY = -25;
                str = "UI/noFlag";
            }
            if (id == 2) {
                uiY = -25;
                str = "UI/goFlag";
            }
            if (id == 3) {
                uiY = -125;
                str = "UI/goFlag";
            }

            GameObject obj = Resources.Load(str, typeof(GameObject)) as GameObject;
            flag = Instantiate(obj, new Vector3(0,0,0), Quaternion.Euler(new Vector3(0,0,0)));
            flag.transform.GetComponent<UIItem>().bindObject(c.gameObject, uiY);
            flag.transform.SetParent(Game.inst.UIRoot.transform);
        }
    }

    /// <summary>
    /// Places pickups by id: a heart on every 80th road, and either a gold item or a rare random
    /// diamond.
    /// </summary>
    private void initItem() {
        // Hearts appear at ids 80, 160, 240 and so on.
        if (id > 0 && id%80 == 0) {
            Vector3 p = new Vector3(DEF.randomInt(-7,7),1,borny);
            Transform trans = Instantiate(heartPrefb, p, Quaternion.Euler (new Vector3 (0, 90, 0)));
            Car c = trans.GetComponent<Car>();
            c.type = Car.CAR_TYPE_HEART;
            c.id = c.GetHashCode();
            carMap.Add(c.id, c);
        }

        // From Game.diamondRoad on, each even road above 3 gets a gold item worth id/10 + 5 (id 42
        // gives 9). It records its road id in updateDiamondRoad, so checkConfItem collects it as
        // soon as the player is on this road.
        if (id >= Game.diamondRoad && id%2 == 0 && id > 3) {
            Vector3 p = new Vector3(0,7,borny);
            Transform trans = Instantiate(goldPrefb, p, Quaternion.Euler (new Vector3 (0, 90, 0)));
            Car c = trans.GetComponent<Car>();
            c.type = Car.CAR_TYPE_DIAMOND;
            c.id = c.GetHashCode();
            c.value = id/10+5;
            c.updateDiamondRoad = id;
            carMap.Add(c.id, c);
        }

        else if (id >= 20 && id%20 == 0) {
            int k = DEF.randomInt(0, 50);
            if (k < diamondRate) {
                diamondRate = 10;

                MaxDiamonds += 1;
                Vector3 p = new Vector3(DEF.randomInt(-7,7),1,borny);
                Transform trans = Instantiate(diamondPrefb, p, Quaternion.Euler (new Vector3 (0, 90, 0)));
                Car c = trans.GetComponent<Car>();
                c.type = Car.CAR_TYPE_DIAMOND;
                c.id = c.GetHashCode();
                c.value = 1;
                carMap.Add(c.id, c);
            } else {
                diamondRate += 5;
            }
        }
    }

    /// <summary>
    /// Per-step update called from outside this class: it moves every ordinary car by spd in the
    /// road's direction, then checks the player and each NPC against this road.
    /// </summary>
    public void fixedUpdate() {
        if (mode == 2) {
            return;
        }
        if (mode == 0) {
            List<int> l = new List<int>(carMap.Keys);
            foreach (int j in l) {
                Car c = carMap[j];
                if (c.type != Car.CAR_TYPE_CAR) {
                    continue;
                }
                cx = c.transform.position.x;
                cx -= spd;
                // A car leaving past leftEdge is moved to the right of lastCar, by a gap of
                // randomInt(4, 6) on 40 percent of rolls or randomInt(6, 40) otherwise, plus twice
                // its bx, so wrapped cars queue behind the row. E.g. lastCar at x 100, bx 3 and a
                // gap roll of 5 give 111.
                if (cx < leftEdge) {
                    if (DEF.randomInt(0, 100) < 40) {
                        cx = lastCar.transform.position.x+(DEF.randomInt(4, 6)+c.bx*2);
                    } else {
                        cx = lastCar.transform.position.x+(DEF.randomInt(6, 40)+c.bx*2);
                    }
                }

                // lastCar is updated for every car, wrapped or not, so the anchor is whichever car
                // the key order visited last.
                lastCar = c;
                Vector3 p = new Vector3(cx,0,borny);
                c.transform.position = p;

                if (c.isTrex) {
                    c.rexLogic();
                }

                if (c.isIron) {
                    c.ironLogic();
                }
            }
        }
        if (mode == 1) {
            List<int> l = new List<int>(carMap.Keys);
            foreach (int j in l) {
                Car c = carMap[j];
                if (c.type != Car.CAR_TYPE_CAR) {
                    continue;
                }
                cx = c.transform.position.x;
                cx += spd;
                // Mirror of the mode 0 wrap: a car past rightEdge is placed to the left of lastCar
                // by the same gap rules.
                if (cx > rightEdge) {
                    if (DEF.randomInt(0, 100) < 40) {
                        cx = lastCar.transform.position.x-(DEF.randomInt(4, 6)+c.bx*2);
                    } else {
                        cx = lastCar.transform.position.x-(DEF.randomInt(6, 40)+c.bx*2);
                    }
                }

                lastCar = c;
                Vector3 p = new Vector3(cx,0,borny);
                c.transform.position = p;

                if (c.isTrex) {
                    c.rexLogic();
                }

                if (c.isIron) {
                    c.ironLogic();
                }
            }
        }

        checkRoadConf(Game.dino);
        // npc dino?
        if (NpcManager.inst.npcs.Values.Count > 0) {
            foreach (DinoControl dino in NpcManager.inst.npcs.Values) {
                checkRoadConf(dino);
            }
        }
    }

    /// <summary>
    /// Dead dinos are ignored. Walls count for the dino's lastRoad and cars and items for its
    /// myRoad, so one dino can be tested against two roads in the same step.
    /// </summary>
    public void checkRoadConf(DinoControl dino) {
        if (dino.ondie) {
            return;
        }

        // check wall
        if (dino.lastRoad == this) {
            foreach (int i in wallMap.Keys) {
                Wall p = wallMap[i];
                checkWallConfDino(dino, p);
            }
        }
        // check item and car
        if (dino.myRoad == this) {
            // Keys are copied because checkConfItem removes collected pickups from carMap during
            // this loop.
            List<int> l = new List<int>(carMap.Keys);
            foreach (int j in l) {
                Car c = carMap[j];
                
                if (c.type != Car.CAR_TYPE_CAR) {
                    // NPC do not eat diamond and heart
                    if (!dino.isNpc) {
                        checkConfItem(dino, c);
                    }
                    continue;
                }

                // A dino standing on a car is carried by the same signed step the car moved, which
                // keeps it on top.
                if (dino.myCar == c) {
                    if (mode == 0) {
                        dino.moveMe(-spd);
                    }
                    if (mode == 1) {
                        dino.moveMe(spd);
                    }
                } else {
                    // if car is back off road, and collider with dino
                    if (spd > 0 || c.isTrex || c.isIron) {
                        checkConfDino(dino, c);
                    }
                    
                }
            }
        }
    }

    /// <summary>
    /// Holes are never collected. A pickup is taken when it is within 1 unit of a point 1 above the
    /// dino, or at once if it carries updateDiamondRoad. It is removed from carMap and destroyed,
    /// then credited to the game as diamonds or one heart; Unity defers Destroy, so c can still be
    /// read afterwards.
    /// </summary>
    public void checkConfItem(DinoControl dino, Car c) {
        if (c.type == Car.CAR_TYPE_MAINHOLE) {
            return;
        }
        Vector3 d = new Vector3(dino.transform.position.x, dino.transform.position.y+1, dino.transform.position.z);

        if (c.updateDiamondRoad > 0 
            || Vector3.Distance(c.transform.position, d) < 1f) {
            
            carMap.Remove(c.id);
            Destroy(c.gameObject);

            if (c.type == Car.CAR_TYPE_DIAMOND) {
                Game.inst.addDiamond(c.value, EventManager.DIAMOND_GET_EVENT_SCORE_RACE_EAT);
                if (c.updateDiamondRoad > 0) {
                    Game.inst.updateDiamondRoad(c.updateDiamondRoad);
                }
            }
            if (c.type == Car.CAR_TYPE_HEART) {
                Game.inst.addHeart(1, -1);
            }
        }
    }

    /// <summary>
    /// Landing test for a dino moving from its current y to ny. The first non-hole car whose top
    /// region holds the dino, with c.high between the old and new y, becomes dino.myCar and
    /// dino.lastCar. E.g. a drop from 5.2 to 4.8 onto a car with high 5 lands, while a drop from
    /// 4.9 to 4.6 does not. The player earns a combo only when moving to a car on another line.
    /// </summary>
    public bool checkDinoJumpDownOnCar(DinoControl dino, float ny) {
        float oy = dino.transform.position.y;
        List<int> l = new List<int>(carMap.Keys);
        foreach (int j in l) {
            Car c = carMap[j];
            if (c.type == Car.CAR_TYPE_MAINHOLE) {
                continue;
            }
            if (!c.checkDinoInTopRegion(dino)) {
                continue;
            }

            if (oy >= c.high && ny <= c.high) {
                if (!dino.isNpc && dino.lastCar != null && dino.lastCar.line != c.line) {
                    Game.inst.addCombo(1);
                }
                dino.myCar = c;
                dino.lastCar = c;
                break;
            }
        }
        return false;
    }

    /// <summary>
    /// Hurt checks are skipped while protectTime is positive; the region test itself belongs to the
    /// car.
    /// </summary>
    private void checkConfDino(DinoControl dino, Car p) {
        if (dino.protectTime > 0) {
            return;
        }
        if (p.checkDinoInHurtRegion(dino)) {
            dino.onHurt();
        }
    }

    /// <summary>
    /// Same rule as for cars: no hurt while protectTime is positive, otherwise the wall's own
    /// region test decides.
    /// </summary>
    private void checkWallConfDino(DinoControl dino, Wall p) {
        if (dino.protectTime > 0) {
            return;
        }
        if (p.checkDinoInHurtRegion(dino)) {
            dino.onHurt();
        }
    }

    /// <summary>
    /// Destroys every car, pickup, hole and wall and the six trees, then empties both maps; the
    /// tutorial flag is left for desFlag. The trees are only set by init and initGuide, so call
    /// this after one of them.
    /// </summary>
    public void clear() {
        foreach (int i in carMap.Keys) {
            Car c = carMap[i];
            Destroy(c.transform.gameObject);
        }
        carMap.Clear();
        foreach (int i in wallMap.Keys) {
            Wall w = wallMap[i];
            Destroy(w.transform.gameObject);
        }
        wallMap.Clear();

        Destroy(leftTree0.gameObject);
        Destroy(leftTree1.gameObject);
        Destroy(leftTree2.gameObject);
        Destroy(rightTree0.gameObject);
        Destroy(rightTree1.gameObject);
        Destroy(rightTree2.gameObject);
    }

    public void desFlag() {
        if (flag != null) {
            Destroy(flag);
        }
    }

    /// <summary>
    /// Fixes the count at one hole and holeRate at 10; init calls it just before the hole roll.
    /// </summary>
    private void getHoleNum() {
        holeNum = 1;
        holeRate = 10;
    }
}
