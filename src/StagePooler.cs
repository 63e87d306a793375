/*
 * Supplies ground pieces for a stage laid out on a grid of 200-unit cells and tracks which grid
 * points are taken. Awake places a starter piece at the origin. Start computes a squared distance,
 * marks the origin as taken and fills three pools: basic pieces, which are reused whenever
 * inactive, and uncommon and unique pieces, which each leave their pool when handed out.
 * GetStagePiece chooses among the pools by chance and by elapsed level time, and DestroyStage
 * removes the starter, the pools, the handed-out pieces and finally this stage object.
 */
using UnityEngine;
using System.Collections.Generic;

public class StagePooler : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it refers to the most recently woken stage.
    /// </summary>
    public static StagePooler current;

    public GameObject starterPiece;
    GameObject starteri;

    public GameObject[] variousPieces;
    public GameObject[] uncommonPieces;
    public GameObject[] uniquePieces;

    /// <summary>
    /// Grid points in use, compared by exact Vector2 equality in isTaken, AddGridPoint and
    /// RemoveGridPoint.
    /// </summary>
    public List<Vector2> takenGridPoints;

    int count = 64;
    int gridSize = 200;
    int gridSquares = 5;

    public int getGridSize()
    {
        return gridSize;
    }

    //--------------------------------------------------------------------------------------------
    void Awake()
    {
        current = this;

        // Make the first piece
        starteri = Instantiate(starterPiece, Vector3.zero, Quaternion.identity);
        starteri.SetActive(true);
        starteri.name = "STARTER_GROUND_ZERO";
    }

    //--------------------------------------------------------------------------------------------
    private float haivytysEtaisyys = 100;
    void Start()
    {
        // Initialize the distance
        haivytysEtaisyys = gridSplit() * gridSize * 1.6f;
        // With gridSquares at 5, gridSplit is 2, so the distance is 2 * 200 * 1.6 = 640. The
        // stored value is its square, 409600, which haivytysEtaisyysPow returns.
        haivytysEtaisyys *= haivytysEtaisyys;

        // The origin is registered first, and RemoveGridPoint refuses to remove it, so it stays
        // taken for the life of the stage.
        AddGridPoint(new Vector2(0, 0));
        StoreBasePieces();
        StoreUncommonPieces();
        StoreUniquePieces();
    }

    private List<GameObject> stagePieces = new List<GameObject>();
    private List<GameObject> uncommonStagePieces = new List<GameObject>();
    private List<GameObject> specialPieces = new List<GameObject>();
    private List<GameObject> busyGos = new List<GameObject>();
    // Uncommon and unique pieces leave their lists when handed out; DestroyStage still removes them.
    private List<GameObject> handedOut = new List<GameObject>();

    //--------------------------------------------------------------------------------------------
    void StoreBasePieces()
    {
        // Prevents the pool from doubling; GetStagePiece calls this again only once the list is
        // empty.
        if (stagePieces.Count >= count)
        {
            // If count is reached, just stop
            Debug.Log("<color=#FF00FFFF>StagePieces already stored. Cancelling...</color>");
            return;
        }

        // Clear the list
        stagePieces = new List<GameObject>();

        // Set them to the list
        for (int i = 0; i < count; i++)
        {
            // Prefabs are picked at random with replacement, so some variants may repeat while
            // others are absent.
            GameObject gObject = Instantiate(variousPieces[Random.Range(0, variousPieces.Length)]);
            gObject.SetActive(false);

            stagePieces.Add(gObject);
        }
    }

    //--------------------------------------------------------------------------------------------
    void StoreUncommonPieces()
    {
        uncommonStagePieces = new List<GameObject>();

        if (uncommonPieces != null && uncommonPieces.Length > 0)
        {
            // The prefab array is replaced by the shuffled one, and one instance per prefab is
            // made in that order, so the hand-out order differs between runs.
            uncommonPieces = MyUtils.shuffledGameObjects(uncommonPieces);

            for (int i = 0; i < uncommonPieces.Length; i++)
            {
                GameObject uGo = Instantiate(uncommonPieces[i]);
                uGo.SetActive(false);
                uncommonStagePieces.Add(uGo);
            }
        }
    }

    //--------------------------------------------------------------------------------------------
    void StoreUniquePieces()
    {
        specialPieces = new List<GameObject>();

        if (uniquePieces != null && uniquePieces.Length > 0)
        {
            uniquePieces = MyUtils.shuffledGameObjects(uniquePieces);

            for (int i = 0; i < uniquePieces.Length; i++)
            {
                GameObject uGo = Instantiate(uniquePieces[i]);
                uGo.SetActive(false);
                specialPieces.Add(uGo);
            }
        }
    }

    private Vector2 latestTileLocation = Vector2.zero;

    //--------------------------------------------------------------------------------------------
    public void LatestTileVisited(float x, float z)
    {
        latestTileLocation.x = x;
        latestTileLocation.y = z;
    }

    //--------------------------------------------------------------------------------------------
    public Vector2 getLatestTileLocation()
    {
        return latestTileLocation;
    }

    //--------------------------------------------------------------------------------------------
    public int gridSplit()
    {
        // Cells on each side of the centre: (5 - 1) / 2 = 2, using integer division.
        return (gridSquares - 1) / 2;
    }

    //--------------------------------------------------------------------------------------------
    public bool isTaken(Vector2 tmp)
    {
        return takenGridPoints.Contains(tmp);
    }

    //--------------------------------------------------------------------------------------------
    public bool isBusy()
    {
        // True while busyGos holds any object; DestroyStage empties it.
        return busyGos.Count > 0;
    }

    //--------------------------------------------------------------------------------------------
    public void AddGridPoint(Vector2 tmp)
    {
        if (!takenGridPoints.Contains(tmp))
        {
            takenGridPoints.Add(tmp);
        }
    }

    //--------------------------------------------------------------------------------------------
    public void RemoveGridPoint(Vector2 tmp)
    {
        // The origin is never removed, matching the starter piece that stays there.
        if (takenGridPoints.Contains(tmp) && tmp != Vector2.zero)
        {
            takenGridPoints.Remove(tmp);
        }
    }

    /// <summary>
    /// The first uncommon piece becomes eligible after 45 seconds of level time.
    /// </summary>
    float nextUncommonAt = 45;

    //--------------------------------------------------------------------------------------------
    public GameObject GetStagePiece()
    {
        // Checked first, so while any unique pieces remain, each call has a 30% chance of taking
        // one, even before the uncommon timer allows uncommon pieces.
        if(specialPieces.Count > 0 && Random.value < 0.3f)
        {
            return GetUniquePiece();
        }

        // After the first 45 seconds, GetUncommonPiece moves the threshold to 9 seconds past each
        // hand-out. This branch returns its result as is, null included, without trying basic
        // pieces.
        if (Time.timeSinceLevelLoad > nextUncommonAt && uncommonStagePieces.Count > 0)
        {
            return GetUncommonPiece();
        }

        if (stagePieces.Count <= 0)
        {
            MyDebug.Log("<color=#FFAA00FF>WARNING: No StagePieces set up. Fixing now...</color> (basic).");
            StoreBasePieces();
        }

        // Basic pieces stay in the list and are reused once deactivated; null means all of them
        // are active.
        for (int i = 0; i < stagePieces.Count; i++)
        {
            if (!stagePieces[i].activeInHierarchy)
            {
                return stagePieces[i];
            }
        }

        MyDebug.Log("<color=#FFFF00FF>NO PIECE FOUND</color> (basic). stagePieces: " + stagePieces.Count);

        return null;
    }

    //--------------------------------------------------------------------------------------------
    public GameObject GetUncommonPiece()
    {
        for (int i = 0; i < uncommonStagePieces.Count; i++)
        {
            // Only an inactive piece is taken, and removing it from the list makes each uncommon
            // instance a one-time hand-out.
            if (!uncommonStagePieces[i].activeInHierarchy)
            {
                // Save
                GameObject temp = uncommonStagePieces[i];

                // Remove
                uncommonStagePieces.RemoveAt(i);

                // Set time
                nextUncommonAt = Time.timeSinceLevelLoad + 9.0f;
                handedOut.Add(temp);

                // Return
                return temp;
            }
        }

        Debug.Log("<color=#FFFF00FF>NO PIECE FOUND</color>");
        return null;
    }

    //--------------------------------------------------------------------------------------------
    public GameObject GetUniquePiece()
    {
        for (int i = 0; i < specialPieces.Count; i++)
        {
            if (!specialPieces[i].activeInHierarchy)
            {
                // Save
                GameObject temp = specialPieces[i];

                // Remove
                specialPieces.RemoveAt(i);
                handedOut.Add(temp);

                // Return
                return temp;
            }
        }

        Debug.Log("<color=#FFFF00FF>NO PIECE FOUND</color>");
        return null;
    }

    //--------------------------------------------------------------------------------------------
    public void DestroyStage()
    {
        // The latest tile goes back to the origin as part of the teardown.
        LatestTileVisited(0, 0);

        if (starteri != null)
            Destroy(starteri);

        for (int i = 0; i < stagePieces.Count; i++)
        {
            Destroy(stagePieces[i]);
        }

        stagePieces = new List<GameObject>();

        for (int i = 0; i < uncommonStagePieces.Count; i++)
        {
            Destroy(uncommonStagePieces[i]);
        }

        uncommonStagePieces = new List<GameObject>();

        for (int i = 0; i < specialPieces.Count; i++)
        {
            Destroy(specialPieces[i]);
        }

        specialPieces = new List<GameObject>();

        foreach (GameObject piece in handedOut)
        {
            Destroy(piece);
        }

        takenGridPoints = new List<Vector2>();
        busyGos = new List<GameObject>();

        // Destroys this stage's own GameObject; Unity carries out the destruction at the end of
        // the frame.
        Destroy(transform.gameObject);
    }

    //--------------------------------------------------------------------------------------------
    public float haivytysEtaisyysPow()
    {
        return haivytysEtaisyys;
    }
}
