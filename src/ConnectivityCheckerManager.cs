/*
 * Keeps a persistent, singleton flag of internet availability on Android and iOS by pinging one of
 * two addresses in a loop. ConnectionTester waits for either a forced request or a growing delay,
 * then starts a ping. CheckPingResult waits for that ping and decides availability from its result
 * or a timeout. It then destroys and clears the ping so another can start. The two coroutines
 * share ping, startPing, lastPingTime and attempts, and each failure switches the address used
 * next.
 */
using System.Collections;
using UnityEngine;

public class ConnectivityCheckerManager : MonoBehaviour {

    // When this flag is false, a missing connection is treated as mandatory
    private const bool ALLOW_CARRIER_DATA_NETWORK = true;

    // First ping is done to the primary address (8.8.8.8, Google DNS), if there is not connection, the secondary (8.8.4.4) will be tried instead
    [SerializeField] private string primaryPingAddress = "8.8.8.8";
    [SerializeField] private string secondaryPingAddress = "8.8.4.4";

    // How many seconds to wait before considering the ping not successful
    private const float PING_TIMEOUT = 5.0f;

    // Time BEFORE the connectivity is checked (the increase will be multiplied by the attempts made)
    private const float REPEAT_CHECK_EVERY_SECONDS = 10.0f;
    private const float INCREASE_WAIT_PER_ATTEMPT = 20.0f;
    /// <summary>
    /// Starts true so the first ping runs as soon as ConnectionTester begins, without waiting.
    /// </summary>
    private bool startPing = true;

    private Ping ping;
    private float pingStartTime;

    private float lastPingTime;
    /// <summary>
    /// Incremented by every started ping and every skipped check, and each increment adds 20
    /// seconds to the next wait.
    /// </summary>
    private int attempts;

    private static ConnectivityCheckerManager instance;
    private bool tryOnPrimary = true;
    private bool internetIsAvailable;

    public static ConnectivityCheckerManager Instance {
        get {
            return instance;
        }
    }

    public bool InternetIsAvailable {
        get {
            return internetIsAvailable;
        }
    }

    /// <summary>
    /// While the constant is true, this always returns false.
    /// </summary>
    public bool InternetIsNotAvailableButMandatory {
        get {
            return !internetIsAvailable && !ALLOW_CARRIER_DATA_NETWORK;
        }
    }

    private void Awake() {
        //GUARD Check
        if (instance != null && instance != this) {
            Destroy(this.gameObject);
            return;
        } else {
            DontDestroyOnLoad(this.gameObject);
        }
        instance = this;
    }

    void Start() {
        if (Utils.IsAndroidPlatformOrTarget() || Utils.IsIOSPlatformOrTarget()) {
            StartCoroutine(ConnectionTester());
            StartCoroutine(CheckPingResult());
        } else {
            Debug.Log("This platform does not require ConnectivityChecker initialization.");
        }
    }

    private void OnDestroy() {
        StopCoroutine(ConnectionTester());
        StopCoroutine(CheckPingResult());
    }

    IEnumerator ConnectionTester() {
        while (true) {
            // For example, with attempts = 2 the next check comes 10 + 20 * 2 = 50 seconds after
            // lastPingTime, unless startPing is set first.
            yield return new WaitUntil(() => startPing || Time.time - lastPingTime > GetWaitTime());
            if (startPing) {
                StartPing();
            } else {
                // When already online no ping is sent, but the attempt is still counted, so later
                // checks space out further.
                if (!internetIsAvailable) {
                    StartPing();
                } else {
                    Debug.Log("Internet already available, skipping test (" + attempts + " and wait time " + (Time.time - lastPingTime) + ")");
                    IncreaseAttempts();
                }
            }
        }
    }

    IEnumerator CheckPingResult() {
        while (true) {
            yield return new WaitUntil(() => ping != null);
            Debug.Log("A ping is started");
            // A ping that never finishes is treated as a failure after PING_TIMEOUT seconds. A
            // finished ping with a negative time also counts as failure.
            yield return new WaitUntil(() => ping.isDone || Time.time - pingStartTime >= PING_TIMEOUT);
            if (ping.isDone) {
                Debug.Log("A ping has done");
                if (ping.time >= 0) {
                    InternetAvailable();
                } else {
                    InternetIsNotAvailable();
                }
            } else {
                Debug.Log("A ping timeout expired");
                InternetIsNotAvailable();
            }
            // Clearing ping is what lets this loop wait for the next ping and lets StartPing
            // create a new one.
            ping.DestroyPing();
            ping = null;
        }
    }
    public void TestConnection() {
        Debug.Log("Forcing a ping to start!");
        startPing = true;
        // Resetting attempts brings the wait back to the 10-second base.
        attempts = 0; //force timer reset, in case there is another test in progress
    }

    private void StartPing() {
        // If a ping is still running, the forced request is consumed without starting another.
        if (ping != null) {
            Debug.Log("A ping is already in progress!");
            startPing = false;
            return;
        }

        startPing = false; //done to resolve possible race conditions
        IncreaseAttempts();
        // Cleared before the result is known, so InternetIsAvailable reads false while a test is
        // in progress.
        internetIsAvailable = false;
        // With no reachable network the check fails at once without a ping. The failure path also
        // switches the address for the next attempt.
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            InternetIsNotAvailable();
            return;
        }

        ping = new Ping(tryOnPrimary ? primaryPingAddress : secondaryPingAddress);
        pingStartTime = Time.time;
    }

    private void IncreaseAttempts() {
        lastPingTime = Time.time;
        attempts++;
    }

    private void InternetIsNotAvailable() {
        tryOnPrimary = !tryOnPrimary; // change endpoint for next ping in case of failure

        internetIsAvailable = false;
        Debug.Log("No Internet :( Next Attempt in " + GetWaitTime() + " seconds");
    }

    private void InternetAvailable() {
        internetIsAvailable = true;
        Debug.Log("Internet is available!");
    }

    private float GetWaitTime() {
        return REPEAT_CHECK_EVERY_SECONDS + (INCREASE_WAIT_PER_ATTEMPT * attempts);
    }
}
