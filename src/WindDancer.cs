/*
 * Builds a chain of Length physics bodies that sways about a set angle and draws it as a smooth
 * line. Awake sets the spacing vector, makes one body per link, springs each link to the previous
 * one and pins the first as the anchor. Two per-frame coroutines then run. One pushes the middle
 * links sideways from the bends between neighbours and from how far the chain leans from the
 * angle. The other feeds the link positions twice through SmoothingPath into the LineRenderer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WindDancer : MonoBehaviour
{
    public int      Length          = 8;
    public float    LinkSize        = 3;
    public float    LinkMass        = 0.1f;

    public Material LineMaterial;
    public float    BlowTension     = 50;
    public float    LineTension     = 10;
    public int      Angle;

    LineRenderer                LR;
    List<Rigidbody2D>           BodyRBs;
    Vector3[]                   LinksPosition;
    Vector2                     AngleDir;             

    void Awake()
    {
        // Angle is measured from straight up toward +x: 0 gives (0, LinkSize) and 90 gives
        // (LinkSize, 0), and links are laid out along this vector.
        AngleDir    = new Vector2(Mathf.Sin(Angle * Mathf.Deg2Rad), Mathf.Cos(Angle * Mathf.Deg2Rad)).normalized * LinkSize;
        BodyRBs     = new List<Rigidbody2D>();
        LinksPosition = new Vector3[Length];

        CreateLinks();
        CreateBody();
        // Pinning the first link, which is this object, makes it the fixed base the springs hang
        // from.
        BodyRBs[0].isKinematic = true;
        StartCoroutine(RefreshLineRenderer());

        if(Length > 2)
            StartCoroutine(PreservTension());
    }

    void GenerateLinkComponents(GameObject go, Vector3 position)
    {
        go.layer        = 12;
        BodyRBs.Add(go.AddComponent<Rigidbody2D>());
        BodyRBs[BodyRBs.Count - 1].mass         = LinkMass;
        BodyRBs[BodyRBs.Count - 1].gravityScale = 0;
        BodyRBs[BodyRBs.Count - 1].drag         = 3;

        Debug.Log(10 * (Length - BodyRBs.Count) / (Length * 1f));
        go.transform.position   = position;

        CircleCollider2D col    = go.AddComponent<CircleCollider2D>();
        // A radius of half LinkSize makes neighbouring circles just touch at the spring's rest
        // distance.
        col.radius = 0.5f * LinkSize;
        
    }

    void CreateLinks()
    {
        GenerateLinkComponents(gameObject, transform.position);
        for(int i = 1; i < Length; i++)
        {
            var go = new GameObject();
            GenerateLinkComponents(go, transform.position+ (Vector3) AngleDir * i);
        }
    }

    void CreateBody()
    {
        for(int i = 1; i < BodyRBs.Count; i++)
        {
            var joint               = BodyRBs[i].gameObject.AddComponent<SpringJoint2D>();
            joint.connectedBody     = BodyRBs[i-1];
            joint.distance          = LinkSize;
            joint.frequency         = 4;
            joint.dampingRatio      = 0.01f;
            joint.enableCollision   = true;
        }
    }

    IEnumerator PreservTension()
    {
        while(true)
        {
            // The tip-to-base direction is compared with AngleDir: even at rest this gives a full push
            // to one side, which keeps the figure dancing about its angle.
            var LineDir     = (BodyRBs[0].position-BodyRBs[Length-1].position).normalized;
            var LineDir90   = new Vector2(-LineDir.y,LineDir.x);

            // Recomputed each frame so that changes to Angle at runtime steer the chain.
            AngleDir        = new Vector2(Mathf.Sin(Angle * Mathf.Deg2Rad), Mathf.Cos(Angle * Mathf.Deg2Rad)).normalized * LinkSize;

            for(int i = 2; i < Length-1; i++)
            {   
                //Link MovingDir
                var LinkDir         = (BodyRBs[i].position-BodyRBs[i-1].position).normalized;
                var LinkDir90       = new Vector2(-LinkDir.y,LinkDir.x);
                //Body MovingDir
                var BodyDir         = (BodyRBs[i-1].position-BodyRBs[i-2].position).normalized;
                var BodyDir90       = new Vector2(-BodyDir.y,BodyDir.x);

                // The bend at link i-1 as a fraction of 180 degrees, signed by which side link i
                // turns to; a straight pair gives 0.
                var BlowTensionDot  = (Vector2.Angle(LinkDir,BodyDir)/180) * Mathf.Sign(Vector2.Dot(-LinkDir,BodyDir90));
                var LineTensionDot  = (Vector2.Angle(AngleDir,LineDir)/180) * Mathf.Sign(Vector2.Dot(-AngleDir,LineDir90));

                // The weight (Length - i) / Length favours links near the base: with Length 8, i =
                // 2 gets 0.75 and i = 6 gets 0.25.
                float ForceToApply  = BlowTensionDot * BlowTension * ((Length - i) / (Length * 1f));
                float ForceToApply2 = LineTensionDot * LineTension * ((Length - i) / (Length * 1f));
 
                BodyRBs[i].AddForce(LinkDir90 * (ForceToApply + ForceToApply2));
                // The bend force is applied in reverse to link i-2, so it acts on both ends of the
                // bend.
                BodyRBs[i-2].AddForce(LinkDir90 * (-ForceToApply));
            }
            yield return null;
        }
    }

    IEnumerator RefreshLineRenderer()
    {
        LR = gameObject.AddComponent<LineRenderer>();
        LR.material = LineMaterial;
        
        
        LR.SetWidth(LinkSize,LinkSize);
        // Two smoothing passes turn n points into 2n-1 and then 4n-3, so Length 8 gives 15 and
        // then 29 vertices.
        LR.SetVertexCount(Length * 4 - 3);

        Vector3[] SmoothLine =  new Vector3[Length * 4 - 3];
        while(true)
        {

            for(int i = 0; i < Length; i++)
            {
                LinksPosition[i] = BodyRBs[i].transform.position;
            }
            SmoothLine = SmoothingPath(SmoothingPath(LinksPosition));
            LR.SetPositions(SmoothLine);
            yield return null;
        }
    }

    Vector3[] SmoothingPath(Vector3[] PathToSmooth)
    {
        
        
        Vector3[] NewPath = new Vector3[PathToSmooth.Length * 2 - 1];
        
        // Each pass keeps every original point at an even index and writes one new point after it
        // at the odd index.
        for(int j = 0; j < PathToSmooth.Length - 1; j++)
        {   
            Vector3 NextBasePoint;
            Vector3 NextPreviousBaseDir;


            // Only the last segment, j = n-2, lands here, taking its direction from the last point
            // back to the one before it.
            if(j + 2 > PathToSmooth.Length - 1)    
            {
                NextBasePoint = PathToSmooth[PathToSmooth.Length - 1];
                NextPreviousBaseDir = (PathToSmooth[PathToSmooth.Length - 2] - NextBasePoint).normalized;
            }
            else
            {
                NextBasePoint =  PathToSmooth[(j + 1 > PathToSmooth.Length - 1 ? j + 1 - PathToSmooth.Length : j + 1)];
                NextPreviousBaseDir = (NextBasePoint - PathToSmooth[(j + 2 > PathToSmooth.Length - 1 ? j + 2 - PathToSmooth.Length : j + 2)]).normalized;

            }
            Vector3 PreviousBaseDir;
            // The first segment has no earlier point, so it uses its own direction.
            if(j - 1 == -1)
            {
                PreviousBaseDir = (PathToSmooth[1] - PathToSmooth[0]).normalized;
            }
            else
            {
                PreviousBaseDir = (PathToSmooth[j] - PathToSmooth[(j - 1 == -1 ? PathToSmooth.Length - 1 : j - 1)]).normalized;
            }

            //BasePointsDistance + CoefDistance
            float MaxDistanceFromCenter =  (PathToSmooth[j] - NextBasePoint).magnitude / 4;
            NewPath[j * 2]              =   PathToSmooth[j];
            // Averages the start pushed along its incoming direction and the end pushed along the
            // direction from the point after it, each by a quarter of the segment length.
            NewPath[j * 2 + 1]          =   (PathToSmooth[j] + (PreviousBaseDir * MaxDistanceFromCenter) + (NextBasePoint + (NextPreviousBaseDir * MaxDistanceFromCenter))) / 2;
        }
        // The loop writes up to index 2n-3, so the last original point fills the final slot.
        NewPath[NewPath.Length - 1]     = PathToSmooth[PathToSmooth.Length - 1];
        PathToSmooth = new Vector3[NewPath.Length];
        PathToSmooth = NewPath;
        return NewPath;
    }
}
