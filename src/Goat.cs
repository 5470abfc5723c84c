/*
 * Bonus object with a Bird component that smashes every column it passes until enough uncleared
 * ones are counted, then leaves. Start increments board.goatCount, and the exit decrements it
 * once. Each column behind the goat has its pieces detonated and input disabled. Uncleared ones
 * also score a match through the board.
 */
using UnityEngine;
using UnityUtils;

public class Goat : MonoBehaviour
{
    public ScrollingBoard board;
    public float columnBufferX = 100f;
    public int numColumnsToSmash = 3;

    public AudioClip goatEnterSound;
    public AudioClip goatExitSound;

    Bird bird;

    int numColumnsSmashed;
    bool bExiting;


	// Use this for initialization
	void Start ()
	{
	    if (board == null)
	    {
	        board = ScrollingBoard.Instance;
	    }
        board.goatCount ++;

        if (gameObject.GetComponent<AudioSource>() != null && goatEnterSound != null)
        {
            gameObject.GetComponent<AudioSource>().PlayOneShot(goatEnterSound);
        }

        bird = GetComponent<Bird>();
	}
	
	// Update is called once per frame
	void Update () {

        if (bExiting)
        {
            return;
        }
	    MatchColumn minColumn = null;
        for (int i = 0; i < board.columns.Count; i++)
        {
            if (board.columns[i].transform.position.x > transform.position.x - columnBufferX)
            {
                minColumn = board.columns[i];
                break;
            }
        }

        for (int i = 0; i < board.columns.Count; i++)
        {
            MatchColumn column = board.columns[i];
            float diff = column.transform.position.x - transform.position.x;
            // Any column whose x is left of the goat's counts as passed; columnBufferX plays no
            // part here.
            if (diff < 0)
            {
                
                // Already cleared columns still get Detonate and the flags but add no match or
                // count.
                if (!column.Cleared())
                {
                    board.MatchMade();
                    numColumnsSmashed++;
                }
                foreach (var piece in column.pieces)
                {
                    piece.Detonate();
                }
                column.allowInput = false;
                column.ColumnCleared = true;
                column.touchingPiece = null;
            }   
        }


        // E.g. with numColumnsToSmash 3, the third uncleared column passed triggers the exit, even
        // if several are crossed in one frame.
        if (numColumnsSmashed >= numColumnsToSmash)
        {
            PlayMakerFSM fsm = gameObject.GetFSM("FSM");
            if (fsm != null)
            {
                fsm.SendEvent("Done");
            }

            // Tripling the Bird's flap and fixing its target at 50 changes its flight for the
            // exit; bExiting stops further smashing, so goatCount drops only once.
            bird.flapY *= 3;
            bird.targetY = 50f;
            bExiting = true;
            board.goatCount--;

            if (gameObject.GetComponent<AudioSource>() != null && goatExitSound != null)
            {
                gameObject.GetComponent<AudioSource>().PlayOneShot(goatExitSound);
            }
        }
    }
}
