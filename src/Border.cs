/*
 * Drives a ring of pooled marker objects around the player during waves, and optionally draws a
 * line through them. UpdateCircle lays the markers on a circle of radius around the player and
 * starts it; each Update then shrinks dynamicRadius by shrinkSpeed and asks the game manager to
 * check the player against the ring. TaaksePoistu sends the markers gliding out to twice the
 * radius around the player. Shrinken switches to a mode that collapses the ring onto the player
 * and overrides both the other modes. Start must run before UpdateCircle, because it creates the
 * marker pool.
 */
using UnityEngine;

public class Border : MonoBehaviour
{
    /// <summary>
    /// Number of markers and line vertices; the velocity array and the line renderer's vertex count
    /// are sized from it.
    /// </summary>
    private int count = 30;
    public int radius = 180;
    public GameObject borderMarker;

    private float current = 0;
    private System.Collections.Generic.List<GameObject> markers;
    private System.Collections.Generic.List<Vector3> markerStartPos;

    private bool circleActive;
    private bool markersMovingBack;
    public bool killPlayer;

    private float dynamicRadius = 180;
    /// <summary>
    /// Units per second the radius shrinks. At 10, a radius of 180 reaches zero after 18 s.
    /// </summary>
    private int shrinkSpeed = 10;

    public LineRenderer lineRenderer;
    /// <summary>
    /// Added to the radius passed to the distance check, which gives the player this many units
    /// past the drawn ring.
    /// </summary>
    public int overlap = 3;
    private float waveAmplitude = 1, waveSpeed = 14;

    private int distMultiplier = 3;
    private Vector3[] randomPos;

    private Vector3 currentOrigo;

    private Vector3[] velocity;
    private float smoothTime = 0.55f;
    private float yVelocity = 0.0f;

    private bool kuristus;

    // Use this for initialization
    void Start()
    {
        markers = new System.Collections.Generic.List<GameObject>();
        velocity = new Vector3[count];
        for (int i = 0; i < count; i++)
        {
            GameObject gm = Instantiate(borderMarker);
            gm.SetActive(false);
            markers.Add(gm);
        }

        CreateRandomPositions();

        if (lineRenderer != null)
        {
            lineRenderer.enabled = false;
            lineRenderer.SetVertexCount(count);
            SetStartPos();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!GameManager.Instance.WavesStarted() || GameManager.Instance.isPaused()) return;
        // Passes the retreat flag to the manager every frame once waves run, even while no ring is
        // active.
        GameManager.Instance.WaveHasEnded(markersMovingBack);
        SetPos();

        if (kuristus)
        {
            // Radius eases toward 1 and the centre follows the player at flight height. This mode
            // overrides shrinking and retreat, and this class never clears it.
            dynamicRadius = Mathf.Lerp(dynamicRadius, 1, Time.deltaTime * 2f);
            Vector3 magnetTo = GameManager.Instance.getPlayerTransform().position;
            magnetTo.y = GameManager.Instance.flightHeight;
            currentOrigo = Vector3.Lerp(currentOrigo, magnetTo, Time.deltaTime * 5f);
            MoveMarkers();
            return;
        }

        if (markersMovingBack)
        {
            MoveMarkersBackToCircle();
        }
        else if (circleActive && !GameManager.Instance.isGameOver())
        {
            // Shrinks linearly with time; at shrinkSpeed 10 and 60 fps that is about 0.17 units
            // per frame.
            dynamicRadius -= Time.deltaTime * shrinkSpeed;
            MoveMarkers();
            GameManager.Instance.CheckPlayerDistance(currentOrigo, dynamicRadius + overlap, killPlayer);
        }
    }

    public void SetShrinkSpeed(int myVal)
    {
        shrinkSpeed = myVal;
    }

    private void CreateRandomPositions()
    {
        randomPos = new Vector3[4];
        // Four jitter offsets, each within distMultiplier (3) units of zero, applied to the line
        // vertices in turn.
        randomPos[0] = Random.insideUnitSphere * distMultiplier;
        randomPos[1] = Random.insideUnitSphere * distMultiplier;
        randomPos[2] = Random.insideUnitSphere * distMultiplier;
        randomPos[3] = Random.insideUnitSphere * distMultiplier;
    }

    private void SetStartPos()
    {
        int randomCounter = 0;
        randomPos = MyUtils.shuffledVectors(randomPos);
        for (int i = 0; i < count; i++)
        {
            // Vertex i gets the offset at i mod 4 after a fresh shuffle, so the line wobbles
            // around the markers.
            lineRenderer.SetPosition(i, markers[i].transform.position + randomPos[randomCounter]);
            randomCounter++;

            if (randomCounter >= randomPos.Length)
                randomCounter = 0;
        }
        // Width pulses between 0.5 and 2.5, that is 1.5 plus a sine scaled by waveAmplitude 1, at
        // 14 radians per second.
        float waveAmp = 1.5f + waveAmplitude * Mathf.Sin(Time.time * waveSpeed);
        lineRenderer.SetWidth(waveAmp, waveAmp);
    }

    private void SetPos()
    {
        if (lineRenderer == null) return;

        // The line is hidden for as long as the markers retreat.
        lineRenderer.enabled = !markersMovingBack;
        if (markersMovingBack) return;

        int randomCounter = 0;
        randomPos = MyUtils.shuffledVectors(randomPos);
        for (int i = 0; i < count; i++)
        {
            lineRenderer.SetPosition(i, markers[i].transform.position + randomPos[randomCounter]);
            randomCounter++;

            if (randomCounter >= randomPos.Length)
                randomCounter = 0;
        }

        float waveAmp = 1.5f + waveAmplitude * Mathf.Sin(Time.time * waveSpeed);
        lineRenderer.SetWidth(waveAmp, waveAmp);
    }

    private void MoveMarkers()
    {
        current = 0;
        for (int i = 0; i < count; i++)
        {
            // Markers are spaced 360/30 = 12 degrees apart, starting at world forward from
            // currentOrigo, at the current dynamicRadius.
            Quaternion rotation = Quaternion.Euler(0f, current, 0f);
            Vector3 direction = rotation * Vector3.forward;
            Vector3 pos = currentOrigo + (direction * dynamicRadius);
            markers[i].transform.position = pos;
            current += 360f / count;
        }
    }

    private void DeactivateAll()
    {
        foreach (GameObject gm in markers)
        {
            gm.SetActive(false);
        }
        circleActive = false;
    }

    public void Shrinken()
    {
        kuristus = true;
    }

    public void TaaksePoistu()
    {
        markersMovingBack = true;
    }

    private void MoveMarkersBackToCircle()
    {
        // The centre snaps to the player every frame, and the targets lie at twice radius (360
        // units by default), so the markers glide outward.
        currentOrigo = GameManager.Instance.getPlayerTransform().position;
        current = 0;
        for (int i = 0; i < count; i++)
        {
            Quaternion rotation = Quaternion.Euler(0f, current, 0f);
            Vector3 direction = rotation * Vector3.forward;
            Vector3 goTo = currentOrigo + (direction * radius * 2);
            // Each marker keeps its own SmoothDamp velocity slot and needs roughly smoothTime
            // (0.55 s) to settle.
            Vector3 newPos = Vector3.SmoothDamp(markers[i].transform.position, goTo, ref velocity[i], smoothTime);

            markers[i].transform.position = newPos;
            current += 360f / count;
        }
    }

    public void UpdateCircle()
    {
        DeactivateAll();
        markersMovingBack = false;
        dynamicRadius = radius;

        currentOrigo = GameManager.Instance.getPlayerTransform().position;
        GameManager.Instance.setCurrentOrigo(currentOrigo);

        for (int i = 0; i < count; i++)
        {
            // current is not zeroed first. After a full pass it holds about 360, which points the
            // same way as 0.
            Quaternion rotation = Quaternion.Euler(0f, current, 0f);
            Vector3 direction = rotation * Vector3.forward;
            Vector3 pos = currentOrigo + (direction * radius);
            // The vector from the marker back to the centre, so each marker is rotated to face
            // inward.
            Vector3 localpos = currentOrigo - pos;

            // DeactivateAll freed every marker just before, so GetMarker finds one for each of the
            // count slots.
            GameObject markeri = GetMarker(pos, Quaternion.LookRotation(localpos, Vector3.up));
            if (markeri != null)
                markeri.SetActive(true);

            current += 360f / count;
        }

        circleActive = true;
    }

    /// <summary>
    /// Places the first inactive marker at pos and rot and returns it still inactive, leaving the
    /// caller to activate it. Returns null when all markers are active.
    /// </summary>
    public GameObject GetMarker(Vector3 pos, Quaternion rot)
    {
        for (int i = 0; i < markers.Count; i++)
        {
            if (!markers[i].activeInHierarchy)
            {
                markers[i].transform.position = pos;
                markers[i].transform.rotation = rot;
                return markers[i];
            }
        }
        return null;
    }
}
