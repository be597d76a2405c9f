/*
 * Builds an endless run level on top of the level manager. Each time the player passes
 * floorCheckX, it spawns a random pooled floor at floorCreateX and places enemies, item patterns
 * and clouds over it. The number of enemies grows with distance. World positions restart on each
 * warp, while distanceRound keeps the shown distance growing. floorCreateX and floorCheckX carry
 * state from one floor to the next and are reset by initLevel and PlayerWarp.
 */
using UnityEngine;

public class LevelRun : LevelManager
{
    [Header("Level Run")]
    public bool bossSpawn = false;
    public GameObject newhightPoint;
    /// <summary>
    /// World x where the next floor spawns; it advances by each floor's width plus its gap.
    /// </summary>
    public float floorCreateX { set; get; }

    /// <summary>
    /// Player x that triggers the next floor, set to the latest floor's x plus half its width.
    /// </summary>
    public float floorCheckX { set; get; }

    /// <summary>
    /// Length of one round in world units; after dividing by 100, one round is 1000 m by default.
    /// </summary>
    public int distanceMax = 100000;
    public int distanceRound = 0;

    public Cloud[] cloudPrefab;
    public Floor[] floorPrefab;
    public float[] floorSpace;

    public GameObject warpEffect;

    [Header("Enemy")]
    public GameObject lambo;
    public GameObject viper;
    public GameObject reborn;
    public GameObject colonello;
    public GameObject lalmirch;
    public GameObject xanxus;

    [Header("Item Collocation")]
    public GameObject[] itemCollocation;

    protected override void initLevel()
    {
        base.initLevel();
        // The high-point marker appears only when a best distance has been stored.
        if (Data.HiDistance > 0)
        {
            newhightPoint.Spawn(transform, getNewHighPoint(), Quaternion.identity);
        }
        foreach (var cloud in cloudPrefab)
        {
            cloud.CreatePool();
        }

        foreach (var floor in floorPrefab)
        {
            floor.CreatePool();
        }
        CreateCloud();

        // These starting values match the ones PlayerWarp restores.
        floorCreateX = 1600f;
        floorCheckX = 500f;
    }

    protected override void UpdateLevel()
    {
        CreateFloor();
    }

    protected override void UpdateScore()
    {
        // Adds the completed rounds to the player's x and divides by 100. For example, x 25000 in
        // round 1 with max 100000 gives 1250 m.
        distance = (int)(PlayerManager.Instance.transform.position.x + (distanceRound * distanceMax)) / 100;
        ui.distanceText.text = distance + "m";
    }

    private void CreateFloor()
    {
        // Each call adds at most one floor, because floorCheckX moves onto the new floor.
        if (PlayerManager.Instance.transform.position.x > floorCheckX)
        {
            Floor floor = floorPrefab[Random.Range(0, floorPrefab.Length)].Spawn(floorParent, new Vector3(floorCreateX, -150, 0), Quaternion.identity);
            // The tilemap is built before its collider bounds are read below.
            floor.tilemap.ForceBuild();
            float space = floorSpace[Random.Range(0, floorSpace.Length)];
            // For example, from 1600 with a floor 2000 wide and a gap of 300, the next floor
            // spawns at 3900.
            floorCreateX += floor.collider2D.bounds.size.x + space;
            floorCheckX = floor.transform.position.x + (floor.collider2D.bounds.size.x / 2);
            // Duration grows with width plus gap; with those numbers it is 2300 / 250 + 10 = 19.2.
            floor.duration = ((floor.collider2D.bounds.size.x + space) / 250) + 10;

            CreateFloorEnemy(floorCreateX - 30f, floor.collider2D.bounds.size.x, space);
            CreateFloorItem(floorCreateX - 30f, floor.collider2D.bounds.size.x, space);
            CreateCloud();
        }
    }

    private void CreateFloorEnemy(float floorX, float floorWidth, float floorSpace)
    {
        // floorX is the next spawn point minus 30, so these bounds span the floor just made. With
        // old x 1600, width 2000 and gap 300, floorX is 3870, min is 1770, max is 3570 and mid is
        // 2570.
        float min = floorX - floorWidth - floorSpace + 200f;
        float max = floorX - floorSpace;
        float mid = floorX - floorWidth / 2 - floorSpace;
        // One enemy always spawns, at a height of 50 to 90 in steps of 10, because integer
        // Random.Range excludes its upper bound.
        CreateEnemy(Random.Range(min, max), Random.Range(5, 10) * 10);
        // While a boss is alive, extra enemies are skipped, and the boss check below is skipped
        // too.
        if (xanxus.CountSpawned() > 0)
        {
            return;
        }
        // Extra enemies grow with distance. Over 1500 m there is one per half plus one about half
        // the time, over 800 m one per half, and over 400 m or 200 m a chance of one more on
        // floors wider than 1600.
        if (distance > 1500)
        {
            CreateEnemy(Random.Range(min, mid), Random.Range(5, 10) * 10);
            CreateEnemy(Random.Range(mid, max), Random.Range(5, 10) * 10);
            if (Random.Range(0, 101) < 50)
            {
                CreateEnemy(Random.Range(min, max), Random.Range(5, 10) * 10);
            }
        }
        else if (distance > 800)
        {
            CreateEnemy(Random.Range(min, mid), Random.Range(5, 10) * 10);
            CreateEnemy(Random.Range(mid, max), Random.Range(5, 10) * 10);
        }
        else if (distance > 400)
        {
            CreateEnemy(Random.Range(min, max), Random.Range(5, 10) * 10);
            if (floorWidth > 1600f && Random.Range(0, 101) < 50)
            {
                CreateEnemy(Random.Range(mid, max), Random.Range(5, 10) * 10);
            }
        }
        else if (distance > 200)
        {
            CreateEnemy(Random.Range(min, max), Random.Range(5, 10) * 10);
            if (floorWidth > 1600f && Random.Range(0, 101) < 25)
            {
                CreateEnemy(Random.Range(mid, max), Random.Range(5, 10) * 10);
            }
        }
        else if (distance > 100)
        {
            CreateEnemy(Random.Range(min, max), Random.Range(5, 10) * 10);
        }
        // floorX restarts on each warp, so the boss can appear again once floors pass x 50000 in
        // the new round.
        if (floorX > 50000)
        {
            CreateBoss(Random.Range(min, max), Random.Range(5, 10) * 10);
        }
    }

    private void CreateFloorItem(float floorX, float floorWidth, float floorSpace)
    {
        // Places one item pattern at the floor's center, and wide floors also get one at each end.
        // Heights run from 0 to 300 in steps of 60.
        CreateItem(floorX - floorWidth / 2 - floorSpace, Random.Range(0, 6) * 60);
        if (floorWidth > 1500)
        {
            CreateItem(floorX - floorWidth - floorSpace, Random.Range(0, 6) * 60);
            CreateItem(floorX - floorSpace, Random.Range(0, 6) * 60);
        }
    }

    private void CreateCloud()
    {
        // Two clouds always spawn and a third three times in four, at x 1000–1900 and y 200–500 in
        // steps of 100.
        cloudPrefab[Random.Range(0, cloudPrefab.Length)].Spawn(cloudParent, new Vector3(Random.Range(10, 20) * 100, Random.Range(2, 6) * 100, 0), Quaternion.identity);
        cloudPrefab[Random.Range(0, cloudPrefab.Length)].Spawn(cloudParent, new Vector3(Random.Range(10, 20) * 100, Random.Range(2, 6) * 100, 0), Quaternion.identity);
        if (Random.Range(0, 100) < 25)
        {
            return;
        }
        cloudPrefab[Random.Range(0, cloudPrefab.Length)].Spawn(cloudParent, new Vector3(Random.Range(10, 20) * 100, Random.Range(2, 6) * 100, 0), Quaternion.identity);
    }

    private void CreateEnemy(float x, float y)
    {
        // On a roll of 0–19, each pair of values from 1–8 picks viper, reborn, colonello or
        // lalmirch (10% each), and every other value picks lambo (60%). Offsets adjust the height,
        // and lalmirch always spawns at y 0.
        switch (Random.Range(0, 20))
        {
            case 1:
            case 2:
                viper.Spawn(enemyParent, new Vector3(x, y + 25, 0), Quaternion.identity);
                break;
            case 3:
            case 4:
                reborn.Spawn(enemyParent, new Vector3(x, y, 0), Quaternion.identity);
                break;
            case 5:
            case 6:
                colonello.Spawn(enemyParent, new Vector3(x, y + 100, 0), Quaternion.identity);
                break;
            case 7:
            case 8:
                lalmirch.Spawn(enemyParent, new Vector3(x, 0, 0), Quaternion.identity);
                break;
            default:
                lambo.Spawn(enemyParent, new Vector3(x, y, 0), Quaternion.identity);
                break;
        }
    }

    private void CreateBoss(float x, float y)
    {
        if (bossSpawn)
        {
            return;
        }
        xanxus.Spawn(enemyParent, new Vector3(x, y, 0), Quaternion.identity);
        bossSpawn = true;
    }

    private void CreateItem(float x, float y)
    {
        bool createColloc = false;
        // Each child of a randomly chosen pattern becomes one pickup, placed at that child's world
        // position offset by (x, y).
        foreach (Transform item in itemCollocation[Random.Range(0, itemCollocation.Length)].transform)
        {
            int roll = Random.Range(0, 100);
            Item prefab;
            // Rolls 1–19 give a special pickup only on the first such roll per pattern, and later
            // ones become coins. Rolls 20–40 give a flame, and any other roll gives a coin.
            if (roll >= 1 && roll <= 19 && !createColloc)
            {
                prefab = GetCollocPrefab(roll);
                createColloc = true;
            }
            else if (roll >= 20 && roll <= 40)
            {
                prefab = flamePrefab;
            }
            else
            {
                prefab = coinPrefab;
            }
            prefab.Spawn(itemParent, new Vector3(x + item.position.x, y + item.position.y, 0), Quaternion.identity);
        }
    }

    private Item GetCollocPrefab(int roll)
    {
        // Rolls 1–19 each map to one special prefab, and any other roll returns a coin.
        switch (roll)
        {
            case 1: return plasterPrefab;
            case 2: return boxSkyPrefab;
            case 3: return boxSkyDashPrefab;
            case 4: return boxSkyNatsuPrefab;
            case 5: return boxSkyXPrefab;
            case 6: return boxRainPrefab;
            case 7: return boxRainBirdPrefab;
            case 8: return boxStromPrefab;
            case 9: return boxStromLavaPrefab;
            case 10: return boxThunderPrefab;
            case 11: return boxThunderBallPrefab;
            case 12: return boxCloudPrefab;
            case 13: return boxCloudRollPrefab;
            case 14: return boxSunPrefab;
            case 15: return boxSunWavePrefab;
            case 16: return boxGuardPrefab;
            case 17: return boxBonusAtkPrefab;
            case 18: return boxBonusJumpPrefab;
            case 19: return boxBonusSpeedPrefab;
            default: return coinPrefab;
        }
    }

    public Vector3 getNewHighPoint()
    {
        // Converts metres to world x, reduces it by whole rounds and adds 100. For example, 1250 m
        // gives 125000, which becomes 25100.
        int hi = Data.HiDistance * 100;
        if (hi > distanceMax)
        {
            return new Vector3(hi - Mathf.FloorToInt(hi / distanceMax) * distanceMax + 100, 0, 0);
        }
        else
        {
            return new Vector3(hi + 100, 0, 0);
        }
    }

    public override void PlayerWarp()
    {
        // Starts the floor chain again from the start position for the next round.
        bossSpawn = false;
        floorCreateX = 1600f;
        floorCheckX = 500f;
        distanceRound++;
        warpEffect.SetActive(true);
    }
}
