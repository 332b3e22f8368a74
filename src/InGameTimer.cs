/*
 * Runs a dial countdown. Update adds frame time to count whole seconds and sets the needle to -6
 * degrees per second, one full turn per minute. Every 60 seconds it lowers the minute label, which
 * starts at 5. Counting stops for good once a decrement would pass 0.
 */
using UnityEngine;

public class InGameTimer : MonoBehaviour {
    private Transform niddle;
    private UILabel counter;
    
    private int totalMin = 5;
    private int second;
    private int oldSecond = -1;
    
    private float dTime;
    private bool timerStop;

    void Awake() {
        Initialization();
    }

	// 초에 따라 니들이동, 분에 따라 카운터 감소
	void Update () {
        if(!timerStop) {
            TimerWorks();
        }
	}

    void Initialization() {
        niddle = transform.Find("TimerNiddle");
        counter = transform.Find("DialogBox").GetComponent<UILabel>();
        counter.text = totalMin.ToString();
    }

    void NiddleMoves() {

        Vector3 newEulerAngle = new Vector3(0, 0, niddle.localEulerAngles.z);
        // For example, second 15 gives -90 degrees.
        newEulerAngle.z = -second * 6f;
        if(newEulerAngle.z <= -360) {
            newEulerAngle.z = 0;
        }
        niddle.localEulerAngles = newEulerAngle;
    }

    // second remain
    void TimerWorks() {
        dTime += Time.deltaTime;
        // Resetting to 0 discards any time beyond the full second.
        if(dTime >= 1) {
            dTime = 0;
            second += 1;
        }

        if(oldSecond != second) {
            if(second > 59) {
                second = 0;
                MinusMinute();
            }
            oldSecond = second;
            NiddleMoves();
        }
    }

    void MinusMinute() {
        // The label reads 0 after the fifth minute. On the sixth minute the value becomes -1, so
        // it is clamped to 0, and timerStop halts all further updates.
        if((totalMin -= 1) < 0) {
            timerStop = true;
            totalMin = 0;
        }

        counter.text = totalMin.ToString();
    }
}
