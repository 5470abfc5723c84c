/*
 * Drives a self-flying bird through the board's column gaps and hands it to physics on death. Each
 * Update adds gravity to a private vertical velocity and picks the first column still ahead. It
 * aims one eighth of the way up that column's gap, flaps when below that point while falling, and
 * moves the transform directly. Die wakes the Rigidbody2D and stops Update; collisions only choose
 * a sound.
 */
using UnityEngine;
using UnityUtils;

public class Bird : MonoBehaviour
{
    public ScrollingBoard board;

    /// <summary>
    /// A column counts as ahead while its x is greater than the bird's x minus this margin.
    /// </summary>
    public float columnBufferX = 100f;
    public float minRot = -45;
    public float maxRot = 20;
    public float yScale = 4f;
    public float gravity = -100f;
    public float flapY = 300f;

    public AudioClip FlapSound;
    public AudioClip DieSound;
    public AudioClip HitGroundSound;
    public AudioClip HitColumnSound;

    /// <summary>
    /// Also written by Goat; keeps its last value on frames where no column reports a gap.
    /// </summary>
    [System.NonSerialized]
    public float targetY;
    float yVel;

    tk2dSpriteAnimator anim;
    bool bDead;
    // Use this for initialization
    void Start()
    {
        if (board == null)
        {
            board = ScrollingBoard.Instance;
        }

        anim = GetComponent<tk2dSpriteAnimator>();
        // The body sleeps while Update moves the transform by hand; Die wakes it.
        gameObject.GetComponent<Rigidbody2D>().Sleep();
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // Only impacts faster than 2 units/s make a sound: an object named Curb plays the ground
        // clip, anything else the column clip.
        if (collision.relativeVelocity.magnitude > 2)
        {
            AudioClip clip = HitColumnSound;
            if (collision.gameObject.name == "Curb")
            {
                clip = HitGroundSound;
            }
            if (GetComponent<AudioSource>() != null && clip != null)
            {
                GetComponent<AudioSource>().PlayOneShot(clip);
            }
                   
        }
    }


	
    // Update is called once per frame
    void Update()
    {
        if (bDead || board.bPaused)
        {
            return;
        }

        Physics.gravity = Vector3.zero;

        
        // The first match in list order wins.
        MatchColumn minColumn = null;
        for (int i = 0; i < board.columns.Count; i++) {
            if (board.columns[i].transform.position.x > transform.position.x - columnBufferX) {
                minColumn = board.columns[i];
                break;
            }
        }

        float topY = 0f;
        float botY = 0f;
        yVel += gravity * Time.deltaTime;
        if (minColumn != null && minColumn.GetTargetY(out topY, out botY))
        {
            // E.g. a gap from botY 100 to topY 180 gives targetY 100 + 80 / 8 = 110.
            targetY = botY + (topY - botY) / 8f;

            Vector3 bottom = transform.position;
            Vector3 top = transform.position;

            top.y = topY;
            bottom.y = botY;

            Debug.DrawLine(top, top + new Vector3(10, 0, 0), Color.green);
            Debug.DrawLine(bottom, bottom + new Vector3(10, 0, 0), Color.red);
        }


        float y = transform.position.y;
        // Flapping only while falling means one flap per descent below the target, resetting yVel
        // to flapY.
        if (y < targetY && yVel < 0)
        {
            yVel = flapY;
            // The flap sound sits inside this check, so a bird without a tk2dSpriteAnimator flaps
            // silently.
            if (anim != null)
            {
                anim.Play();

                if (GetComponent<AudioSource>() != null && FlapSound != null)
                {
                    GetComponent<AudioSource>().PlayOneShot(FlapSound);
                }
                
            }
        }
        // Tilt follows velocity: yVel 300 × yScale 4 = 1200 clamps to maxRot 20, while any fall
        // clamps toward minRot -45.
        transform.eulerAngles = new Vector3(0, 0, Mathf.Clamp(yVel * yScale, minRot, maxRot));
        transform.SetPosY(transform.position.y + yVel * Time.deltaTime);
    }

    public void Die()
    {
        if (GetComponent<AudioSource>() != null && DieSound != null)
        {
            GetComponent<AudioSource>().PlayOneShot(DieSound);
        }
        
        gameObject.GetComponent<Rigidbody2D>().gravityScale = 1;
        gameObject.GetComponent<Rigidbody2D>().WakeUp();
        // Launches forward at half the board's scroll speed, keeping the current vertical speed.
        gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(board.scrollSpeed / 2, yVel);
        bDead = true;
    }
}
