/*
 * Rotates the attached object to follow the device gyroscope, easing toward the live attitude so
 * that small jitter does not move it. Awake restarts the gyroscope with a 0.05 s update interval
 * and hides the warning object. When a gyroscope is supported, Awake also seeds the stored
 * attitude through Init_Movement. Each Update shows or hides the warning and runs Update_Movement
 * to move the stored quaternion toward the live attitude. It then remaps the axes, applies two
 * fixed turns and assigns the result as the world rotation. OnDestroy switches the gyroscope off
 * and clears the static warning reference.
 */
using UnityEngine;

public class cameraturn : MonoBehaviour {
    Vector3 lastsetting;
    private bool touching = false;
    /// <summary>
    /// Static, so it survives scene loads; Awake and OnDestroy both null it so a later scene never
    /// keeps a reference to an object that has been destroyed.
    /// </summary>
    public static GameObject gyroscopewarning = null;
    public static float yan;
    public static float pitch;
    public static float roll;

    /// <summary>
    /// Attitude in the gyroscope's own axes that drives the camera; Init_Movement, Update_Movement
    /// and DoQuaternions write it, and Update reads it.
    /// </summary>
    private Quaternion useme;
    void Awake () {
        gyroscopewarning = null;
        // Switching off and then on enables the gyroscope anew, whatever state an earlier scene
        // left it in.
        Input.gyro.enabled = false;
        Input.gyro.enabled = true;
        Input.gyro.updateInterval = 0.05f;
        gyroscopewarning = GameObject.Find("gyroscopewarning");

        if(gyroscopewarning != null) {
            gyroscopewarning.SetActive(false);
        }
        if(SystemInfo.supportsGyroscope) {
            Input.gyro.enabled = true;
            Init_Movement();
        }
    }

    void OnDestroy() {
        Input.gyro.enabled = false;
        gyroscopewarning = null;
        Input.gyro.updateInterval = 60f;
    }

    void Update () {



        // The warning is re-evaluated every frame, so it follows the support flag and never stays
        // stale.
        if(!SystemInfo.supportsGyroscope && gyroscopewarning != null) {
            gyroscopewarning.SetActive(true);
        }

        // Re-enabled every frame, so the next Update undoes anything else that disables the
        // gyroscope.
        Input.gyro.enabled = true;

        if(SystemInfo.supportsGyroscope && gyroscopewarning != null) {
            gyroscopewarning.SetActive(false);
        }

        Update_Movement();

        // Copies the attitude with y and z swapped, then post-multiplies a 90 degree turn about up
        // and a -90 degree turn about right.
        Quaternion cameraRotation;
        cameraRotation = new Quaternion();
        cameraRotation.x = useme.x;
        cameraRotation.y = useme.z;
        cameraRotation.z = useme.y;
        cameraRotation.w = useme.w;
        cameraRotation *= Quaternion.Euler(Vector3.up * 90);
        cameraRotation *= Quaternion.Euler(Vector3.right * -90);

        // A final shuffle to (x, z, -y, -w) maps the result into scene axes before it becomes the
        // world rotation.
        cameraRotation = new Quaternion(cameraRotation.x, cameraRotation.z, -cameraRotation.y, -cameraRotation.w);

        this.gameObject.transform.rotation = cameraRotation;
    }
    /// <summary>
    /// History of the five latest attitude samples; index 4 is the newest.
    /// </summary>
    private Quaternion[] oldquat = new Quaternion[5];
    /// <summary>
    /// Per-component tolerance that IsStable uses for every comparison.
    /// </summary>
    private float diff = 0.02f;
    private bool firstfill = true;
    /// <summary>
    /// Counts the 4 adjacent sample pairs and the 5 sample-to-useme pairs whose x, y, z and w all
    /// differ by less than 0.02, and returns true only when all nine match; for example, a newest
    /// sample 0.03 off in x fails pair 3-4, so count is at most 8 and the result is false.
    /// </summary>
    private bool IsStable() {
        int count = 0;
        float val;

        for(int i=0;i<4;i++) {
            val = Mathf.Abs(this.oldquat[i].x - this.oldquat[i+1].x);
            if(val < this.diff) {
                val = Mathf.Abs(this.oldquat[i].y - this.oldquat[i+1].y);
                if(val < this.diff) {
                    val = Mathf.Abs(this.oldquat[i].z - this.oldquat[i+1].z);
                    if(val < this.diff) {
                        val = Mathf.Abs(this.oldquat[i].w - this.oldquat[i+1].w);
                        if(val < this.diff) {
                            count++;
                        }
                    }
                }
            }
        }
        for(int i=0;i<5;i++) {
            val = Mathf.Abs(this.oldquat[i].x - this.useme.x);
            if(val < this.diff) {
                val = Mathf.Abs(this.oldquat[i].y - this.useme.y);
                if(val < this.diff) {
                    val = Mathf.Abs(this.oldquat[i].z - this.useme.z);
                    if(val < this.diff) {
                        val = Mathf.Abs(this.oldquat[i].w - this.useme.w);
                        if(val < this.diff) {
                            count++;
                        }
                    }
                }
            }
        }

        if(count == 9) {
            return(true);
        }
        return(false);



    }
    /// <summary>
    /// The first call fills all five slots and useme with the current attitude; later calls drop
    /// the oldest sample, append the current one at index 4, and copy it to useme only when the
    /// history is not stable.
    /// </summary>
    private void DoQuaternions() {
        if(this.firstfill) {
            for(int i=0;i<5;i++) {
                this.oldquat[i].x = Input.gyro.attitude.x;
                this.oldquat[i].y = Input.gyro.attitude.y;
                this.oldquat[i].z = Input.gyro.attitude.z;
                this.oldquat[i].w = Input.gyro.attitude.w;
            }
            this.useme.x = Input.gyro.attitude.x;
            this.useme.y = Input.gyro.attitude.y;
            this.useme.z = Input.gyro.attitude.z;
            this.useme.w = Input.gyro.attitude.w;
            this.firstfill = false;

            return;
        }

        for(int i=0;i<4;i++) {
            this.oldquat[i] = this.oldquat[i+1];
        }

        this.oldquat[4].x = Input.gyro.attitude.x;
        this.oldquat[4].y = Input.gyro.attitude.y;
        this.oldquat[4].z = Input.gyro.attitude.z;
        this.oldquat[4].w = Input.gyro.attitude.w;

        if(IsStable()) {
            return;
        }
        this.useme.x = Input.gyro.attitude.x;
        this.useme.y = Input.gyro.attitude.y;
        this.useme.z = Input.gyro.attitude.z;
        this.useme.w = Input.gyro.attitude.w;

    }

    /// <summary>
    /// Target attitude that Update_Movement lerps toward while movement is active.
    /// </summary>
    private Quaternion _endPoint;
    private bool moveactivated = false;
    /// <summary>
    /// Hysteresis: movement starts when x, y or z differs from the live attitude by more than
    /// 0.017, and stops only once all three are within 0.005; w is never checked.
    /// </summary>
    private const float DISTANCE_THRESHOLD = 0.017f;
    private const float MINOR_DISTANCE_THRESHOLD = 0.005f;

    private void Init_Movement() {

        this._endPoint.x = Input.gyro.attitude.x;
        this._endPoint.y = Input.gyro.attitude.y;
        this._endPoint.z = Input.gyro.attitude.z;
        this._endPoint.w = Input.gyro.attitude.w;
        this.useme.x = Input.gyro.attitude.x;
        this.useme.y = Input.gyro.attitude.y;
        this.useme.z = Input.gyro.attitude.z;
        this.useme.w = Input.gyro.attitude.w;
        this.moveactivated = false;

    }

    private void Update_Movement() {
        // At 60 fps this is about 0.125, so each frame closes about 12.5% of the gap; Mathf.Lerp
        // clamps t to 1, so a frame longer than about 0.133 s jumps straight to the target.
        float moveSpeed = Time.deltaTime * 7.5f;


        if(this.moveactivated) {
            this._endPoint.x = Input.gyro.attitude.x;
            this._endPoint.y = Input.gyro.attitude.y;
            this._endPoint.z = Input.gyro.attitude.z;
            this._endPoint.w = Input.gyro.attitude.w;

            // Lerps each component separately toward the live attitude.
            this.useme.x = Mathf.Lerp(this.useme.x, this._endPoint.x, moveSpeed);
            this.useme.y = Mathf.Lerp(this.useme.y, this._endPoint.y, moveSpeed);
            this.useme.z = Mathf.Lerp(this.useme.z, this._endPoint.z, moveSpeed);
            this.useme.w = Mathf.Lerp(this.useme.w, this._endPoint.w, moveSpeed);

            // All three of x, y and z must be inside the small threshold before movement stops.
            if(Mathf.Abs(this.useme.x - Input.gyro.attitude.x) < MINOR_DISTANCE_THRESHOLD) {
                if(Mathf.Abs(this.useme.y - Input.gyro.attitude.y) < MINOR_DISTANCE_THRESHOLD) {
                    if(Mathf.Abs(this.useme.z - Input.gyro.attitude.z) < MINOR_DISTANCE_THRESHOLD) {
                    this.moveactivated = false;
                    }
                }
            }
        } else {
            // Any single axis past the larger threshold restarts the easing on the next frame.
            if(Mathf.Abs(this.useme.x - Input.gyro.attitude.x) > DISTANCE_THRESHOLD || Mathf.Abs(this.useme.y - Input.gyro.attitude.y) > DISTANCE_THRESHOLD || Mathf.Abs(this.useme.z - Input.gyro.attitude.z) > DISTANCE_THRESHOLD) {
                this.moveactivated = true;
            }

        }
    }
}
