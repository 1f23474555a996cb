/*
 * Adds automatic reconnection to ConnectionImpl, driven by Unity events from the global
 * dispatcher. Each fixed update compares the locally remembered connected flag with the base
 * Connected state to find connect and disconnect edges. On a disconnect edge it flushes queued
 * packets, raises OnJustDisconnectedEvent and, unless blocked, starts a repeating
 * ReconnectionTask. That task calls ConnectToLastEndPoint until the connection returns,
 * reconnection becomes blocked or the app pauses. It gives up ten seconds after the recorded
 * disconnection time. Pausing the app disconnects on purpose and cancels the task; resuming
 * restarts it.
 */
using System;
using System.Linq;
using EatMe.Scripts.Util;
using BranoVex.Network.Packets;
using BranoVex.EventDispatcher.Unity.UnityEventListeners;
using BranoVex.Util;
using BranoVex.EventDispatcher;
using BranoVex.Network.Event;
using BranoVex.Util.TaskManager;

namespace BranoVex.Network
{
    public abstract class ReconnectableConnection : ConnectionImpl
    {
        /// <summary>
        /// Passed with ReconnectionTask to AddRepetableTask; by its name it sets the retry period.
        /// </summary>
        private const int ATTEMPT_TO_RECONNECT_TIMEOUT_MS = 1000;
        private const bool CAN_GIVE_UP_RECONNECTION = true;
        /// <summary>
        /// Seconds, because it is compared with realtimeSinceStartup. For example, a disconnection
        /// at 100.0 gives up once Now() exceeds 110.0.
        /// </summary>
        private const int RECONNECTION_GIVE_UP_TIME = 10;

        /// <summary>
        /// Cleared on every fresh connection by OnJustConnected. While true, a disconnection starts
        /// no loop and ReconnectionTask stops retrying.
        /// </summary>
        public bool IsReconnectBlocked { get; private set; }
        protected event Action OnReconnectionGaveUp;
        public event Action OnJustDisconnectedEvent;
        public event Action OnReconnectionEvent;

        /// <summary>
        /// Becomes true at the first detected connection. Pause handling does nothing before that,
        /// and quitting resets it.
        /// </summary>
        private bool initialized;
        private bool paused;
        /// <summary>
        /// Last state seen by DetectDisconnection. The edges are found by comparing it with the
        /// base Connected.
        /// </summary>
        private bool connected;

        /// <summary>
        /// Stops TryToReconnect from starting a second task. ReconnectionTask recomputes it on
        /// every run.
        /// </summary>
        private bool isReconnecting;
        private bool isUpdatingServer;

        private RepeatableTask reconnectingTask;
        private float disconnectionTime;
        /// <summary>
        /// Reset to false whenever a loop starts, so the first later run that sees the internet
        /// reachable can restart a pending attempt.
        /// </summary>
        private bool internetReachableOnPreviousReconnectionTry;

        protected ReconnectableConnection(IProtocol protocol, IPacketFactory packetFactory, SocketProvider socketProvider, string connectionName)
            : base(protocol, packetFactory, socketProvider, connectionName)
        {
            // A false report from the base connection can start reconnection even between fixed
            // updates.
            OnConnected += OnConnectedListener;
        }

        public void SetReconnectionBlocked(bool blocked)
        {
            Debug.Log("#auth SetReconnectionBlocked:" + blocked);
            IsReconnectBlocked = blocked;
            // Unblocking only restarts the loop when disconnected; the give-up clock restarts from
            // now.
            if (!blocked && !Connected && !isUpdatingServer)
            {
                UpdateDisconnectionTime();
                TryToReconnect(); // if the reconnections are blocked we shouldn't try to reconnect the server
            }
        }

        [EventListener]
        private void OnApplicationPause(UnityApplicationPauseEvent pausedEvent)
        {
            OnPaused(pausedEvent.IsPaused);
        }

        private void OnPaused(bool paused)
        {
            if (initialized)
            {
                this.paused = paused;
                if (paused)
                {
                    // Disconnecting only happens when connected or mid-reconnection. A pause while
                    // already idle changes nothing.
                    if (connected || isReconnecting)
                    {
                        // Game Paused, disconnect us...
                        if (reconnectingTask != null)
                        {
                            reconnectingTask.Cancel();
                            reconnectingTask = null;
                        }
                        Debug.Log("Game paused. Disconnecting from server: " + ConnectionName);
                        // Clearing the flag before Disconnect keeps this deliberate drop from
                        // later counting as a lost connection, so OnJustDisconnected does not run
                        // for it.
                        connected = false;
                        isReconnecting = false;
                        Disconnect();
                    }
                }
                else // we just resumed run
                {
                    // Resetting the time makes the ten-second give-up window count from the
                    // resume, not from the pause.
                    UpdateDisconnectionTime();
                    TryToReconnect();
                }
            }
        }

        [EventListener]
        private void OnApplicationQuit(UnityApplicationQuitEvent quitEvent)
        {
            if (connected)
            {
                initialized = false;
                connected = false;
                // Clearing initialized stops pause events arriving during shutdown from
                // disconnecting or reconnecting again.
                Disconnect();
            }
        }

        [EventListener]
        private void OnFixedUpdate(UnityFixedUpdateEvent fixedUpdateEvent)
        {
            if (!paused)
            {
                DetectDisconnection();
            }
        }

        private void DetectDisconnection()
        {
            // The connect edge is checked first. A connection that appears and drops between two
            // updates is not seen at all.
            if (JustConnected())
            {
                OnJustConnected();
            }

            if (JustDisconnected())
            {
                OnJustDisconnected();
            }
        }

        private bool JustConnected()
        {
            return !connected && Connected;
        }

        private void OnJustConnected()
        {
            initialized = true;
            connected = true;
            IsReconnectBlocked = false;
        }

        private bool JustDisconnected()
        {
            return connected && !Connected;
        }

        private void OnJustDisconnected()
        {
            connected = false;
            // Disconnect is called again even though Connected is already false, apparently to
            // tear down the base connection's state.
            Disconnect();
            UpdateDisconnectionTime();

            Debug.Log("Detected disconnection [" + ConnectionName + "] step 1 running packets");

            // Force Pending disconnection Packets before we kill our packet handler
            GlobalEventDispatcher.GED.BroadcastEvent(new EventForcePacketExecution());

            Debug.Log("Detected disconnection [" + ConnectionName + "] step 2, checking for reconnectionPopup.");
            OnJustDisconnectedEvent();

            // Allow the client to attempt reconnections if it is not connecting to a new server or is blocking the reconnections
            if (!IsReconnectBlocked && !isUpdatingServer)
            {
                TryToReconnect();
            }
        }

        private void TryToReconnect()
        {
            if (isReconnecting)
            {
                Debug.Log("Reconnection [" + ConnectionName + "] task is currently running");
            }
            else
            {
                Debug.Log("Starting [" + ConnectionName + "] Reconnection Loop");
                isReconnecting = true;
                internetReachableOnPreviousReconnectionTry = false;
                // Repeats ReconnectionTask; its return value is handed back to the task manager.
                reconnectingTask = UnityTaskManager.Instance.AddRepetableTask(ReconnectionTask, ATTEMPT_TO_RECONNECT_TIMEOUT_MS, true);
                OnReconnectionEvent();
            }
        }

        private bool ReconnectionTask()
        {
            // The loop stays active only while disconnected, unblocked and unpaused. For example,
            // once Connected turns true the task returns false.
            isReconnecting = !Connected && !IsReconnectBlocked && !paused;
            Debug.Log("#auth Reconnection connected:" + Connected + " blocked:" + IsReconnectBlocked + " paused:" + paused);
            // Giving up needs an active loop and more than ten seconds since disconnectionTime. A
            // pending handshake is dropped before OnReconnectionGaveUp fires.
            if (isReconnecting && ShouldGiveUpReconnection())
            {
                Debug.Log("isReconnecting: " + isReconnecting + " ShouldGiveUpReconnection");
                isReconnecting = false;
                if (Connecting)
                {
                    Disconnect();
                }
                Debug.Log("Reconnection gave up!");
                OnReconnectionGaveUp();
            }
            else if (!internetReachableOnPreviousReconnectionTry && NetworkHelper.HasInternetReachability && isReconnecting && !Connected && Connecting)
            {
                // internet became reachable again while a handshake is still pending, so drop it and start a fresh attempt
                Disconnect();
            }

            // Requires an endpoint reached before and no attempt already in progress, so attempts
            // never overlap.
            if (isReconnecting && !Connecting && HasConnectedBefore)
            {
                // Reachability is recorded at each attempt, so a change from unreachable to
                // reachable can be noticed on the next run.
                internetReachableOnPreviousReconnectionTry = NetworkHelper.HasInternetReachability;
                ConnectToLastEndPoint();
            }

            return isReconnecting;
        }

        private void UpdateDisconnectionTime()
        {
            disconnectionTime = Now();
        }

        private float Now()
        {
            return UnityEngine.Time.realtimeSinceStartup;
        }

        private bool ShouldGiveUpReconnection()
        {
            return CAN_GIVE_UP_RECONNECTION && disconnectionTime + RECONNECTION_GIVE_UP_TIME < Now();
        }

        private void OnConnectedListener(bool connected)
        {
            // A false report during pause or an active loop is ignored. The restart goes through
            // AddTask rather than calling TryToReconnect directly.
            if (!connected && !paused && !isReconnecting)
            {
                UnityTaskManager.Instance.AddTask(TryToReconnect);
            }
        }
    }
}
