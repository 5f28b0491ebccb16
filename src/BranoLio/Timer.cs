/*
 * Runs callbacks after a time delay, after a number of frames, or on a repeating interval, all
 * driven from one hidden MonoBehaviour that Init finds or creates and marks DontDestroyOnLoad.
 * Each static factory builds a Timer and queues it with that manager, and the Timer stamps its
 * start time from scaled or unscaled game time when it is constructed. On each of its Updates the
 * manager merges queued timers into its live lists, calls each Timer's Update, and drops those
 * that report isDone. A Timer derives its state from its start time and two nullable snapshots:
 * the pause snapshot freezes elapsed time and the cancel snapshot ends the timer. Regular and
 * persistence timers live in separate lists, and the *AllRegisteredTimers calls reach only the
 * regular ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace BranoLio {
    /// <summary>
    /// Fires an update and a complete delegate during the span of a duration.
    /// @remarks Timers are driven by the Update of a shared TimerManager object.
    /// </summary>
    public class Timer {
        #region Types

        /// <summary>
        /// MonoBehaviour that drives all registered timers every frame.
        /// Its GameObject is kept alive across scene loads.
        /// </summary>
        private class TimerManager : MonoBehaviour {
            #region Statics
            /// <summary>
            /// Cancels all timers registered with the global Timer.TimerManager.
            /// </summary>
            /// @remarks The global Timer.TimerManager is sometimes used to manage timers
            /// with no particular owner like Util.log.
            public void CancelAllTimers() {
                // We don't have an explicit way to cancel all persisting timers, nor is it necessary currently.
                // In general it's not a common case to have persisting timers that need to be cancelled after the timer
                // manager object is destroyed or after the scene is unloaded.
                foreach (Timer timer in _timers) {
                    // Cancel marks each timer done, so callers holding a handle see isDone as true
                    // even though the lists below are cleared without waiting for the next Update.
                    timer.Cancel();
                }
                // Queued timers that have not reached _timers yet are cancelled too; otherwise
                // they would be merged and run on the next frame.
                foreach (Timer timer in _timersToAdd) {
                    timer.Cancel();
                }
                // Only the regular lists are emptied, so _persistenceTimers and its queue keep
                // running.
                _timers.Clear();
                _timersToAdd.Clear();
            }

            /// <summary>
            /// Pauses all timers registered with the global Timer.TimerManager.
            /// </summary>
            /// @remarks The global Timer.TimerManager is sometimes used to manage timers
            /// with no particular owner like Util.log.
            public void PauseAllTimers() {
                // We don't have an explicit way to pause all persisting timers, nor is it necessary currently
                // In general it's not a common case to have persisting timers that need to be paused after the timer
                // manager object is destroyed or after the scene is unloaded
                foreach (Timer timer in _timers) {
                    // Pause snapshots each timer's elapsed time, and timers that are already
                    // paused or done ignore the call.
                    timer.Pause();
                }
                // Timers still waiting in the queue are paused as well, so they join _timers
                // already frozen.
                foreach (Timer timer in _timersToAdd) {
                    timer.Pause();
                }
            }

            /// <summary>
            /// Resumes all timers registered with the global Timer.TimerManager.
            /// </summary>
            /// @remarks The global Timer.TimerManager is sometimes used to manage timers
            /// with no particular owner like Util.log.
            public void ResumeAllTimers() {
                // We don't have an explicit way to resume all persisting timers, nor is it necessary currently
                // In general it's not a common case to have persisting timers that need to be resumed after the timer
                // manager object is destroyed or after the scene is unloaded
                foreach (Timer timer in _timers) {
                    // Resume only drops the pause snapshot, because _startTime was already shifted
                    // forward on every paused frame and elapsed time continues from where it
                    // stopped.
                    timer.Resume();
                }
                foreach (Timer timer in _timersToAdd) {
                    timer.Resume();
                }
            }

            #endregion

            #region Methods

            /// <summary>
            /// Regular timers are always stepped before persistence timers in a frame. Both passes
            /// share _timersToDelete, and each pass empties it before returning.
            /// </summary>
            private void Update() {
                UpdateTimers();
                UpdatePersistenceTimers();
            }

            /// <summary>
            /// Registers a timer with the manager
            /// </summary>
            /// <param name="timer"> Timer being registered </param>
            public void RegisterTimer(Timer timer) {
                // Registration only queues the timer. It joins _timers at the start of the next
                // UpdateTimers, so a timer created inside a callback during the loop does not
                // change the list being walked.
                _timersToAdd.Add(timer);
            }

            private void UpdateTimers() {
                // cache add, remove counts
                if (_timersToAdd.Count > 0) {
                    _timers.AddRange(_timersToAdd);
                    _timersToAdd.Clear();
                }

                // Indexes of finished timers are collected instead of removed in place so the
                // loop's indexes stay valid. isDone is read after the timer's own Update, so one
                // that completes or is cancelled by its own callback is removed in this same
                // frame. The count is read on each pass, because a callback that cancels all
                // timers empties the list.
                for (int i = 0; i < _timers.Count; i++) {
                    _timers[i].Update();
                    if (i < _timers.Count && _timers[i].isDone) {
                        _timersToDelete.Add(i);
                    }
                }

                if (_timersToDelete.Count > 0) {
                    // Removing from the highest index down keeps the lower saved indexes pointing
                    // at the right items: with done indexes 1 and 3, removing 3 first leaves index
                    // 1 unchanged. Indexes saved before a callback cancelled all timers point past
                    // the emptied list and are skipped.
                    for (int i = _timersToDelete.Count - 1; i >= 0; i--) {
                        if (_timersToDelete[i] < _timers.Count) {
                            _timers.RemoveAt(_timersToDelete[i]);
                        }
                    }
                    _timersToDelete.Clear();
                }
            }
            /// <summary>
            /// Registers a persisting timer with the manager. Persisting timers will not be cancelled when a new scene is loaded.
            /// </summary>
            /// <param name="timer"> Timer being registered </param>
            public void RegisterPersistenceTimer(Timer timer) {
                // Queues the timer the same way as RegisterTimer, but into the persistence list,
                // which the *AllTimers methods never touch.
                _persistenceTimersToAdd.Add(timer);
            }

            private void UpdatePersistenceTimers() {
                // cache add, remove counts
                if (_persistenceTimersToAdd.Count > 0) {
                    _persistenceTimers.AddRange(_persistenceTimersToAdd);
                    _persistenceTimersToAdd.Clear();
                }

                for (int i = 0, c = _persistenceTimers.Count; i < c; i++) {
                    _persistenceTimers[i].Update();
                    if (_persistenceTimers[i].isDone) {
                        // UpdateTimers emptied _timersToDelete, so here it holds only indexes into
                        // _persistenceTimers.
                        _timersToDelete.Add(i);
                    }
                }

                if (_timersToDelete.Count > 0) {
                    for (int i = _timersToDelete.Count - 1; i >= 0; i--) {
                        _persistenceTimers.RemoveAt(_timersToDelete[i]);
                    }
                    _timersToDelete.Clear();
                }
            }

            #endregion

            #region Fields

            private readonly List<Timer> _persistenceTimers = new List<Timer>();
            private readonly List<Timer> _timers = new List<Timer>();
            /// <summary>
            /// These hold timers registered since the last Update, and they are merged before any
            /// stepping.
            /// </summary>
            private readonly List<Timer> _timersToAdd = new List<Timer>();
            private readonly List<Timer> _persistenceTimersToAdd = new List<Timer>();
            /// <summary>
            /// A scratch list of indexes, reused every frame by both update passes instead of
            /// allocating a new list.
            /// </summary>
            private readonly List<int> _timersToDelete = new List<int>();

            #endregion
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Begins a Timer to delay the firing of an Action for a given duration or fire an action
        /// repeatedly over a duration.
        /// </summary>
        /// <param name="duration">How much time (in seconds) should elapse before onComplete fires</param>
        /// <param name="onComplete">
        /// Optional - An Action to call when the Timer completes
        /// </param>
        /// <param name="onUpdate">
        /// Optional - On every frame for the duration of the timer this Action is called
        /// with the elapsed time passed in as an argument that can be accessed via lambda
        /// </param>
        /// <param name="useRealTime"> Whether to use unscaled delta-time</param>
        /// <param name="autoDestroyOwner"> Whether to use cancel timer on MonoBehaviour destroy</param>
        /// <returns></returns>
        public static Timer DelayAction(float duration, Action onComplete,
            Action<float> onUpdate = null, bool useRealTime = false, MonoBehaviour autoDestroyOwner = null) {
            // If given no actions to execute, don't create a timer. It's going to not do anything.
            if (onComplete == null && onUpdate == null) {
                // With neither callback there is nothing to run, so callers must accept a null
                // handle. The static Cancel, Pause and Resume helpers accept null.
                return null;
            }

            // The manager is created lazily on first use. Unity's overloaded == also treats a
            // destroyed manager as null, so a new one is made in that case.
            if (Timer._manager == null) {
                Timer.Init();
            }

            // The timer is not looped and counts from now. For example, duration 2 created at
            // Time.time 5 fires onComplete on the first frame where Time.time is at least 7.
            var timer = new Timer(duration, onComplete, onUpdate, false, useRealTime, autoDestroyOwner);
            _manager.RegisterTimer(timer);
            return timer;
        }

        /// <summary>
        /// Begins a Timer to delay the firing of an Action for a given duration or fire an action
        /// repeatedly over a duration.
        /// </summary>
        /// <param name="frame">How many frames should elapse before onComplete fires</param>
        /// <param name="onComplete">
        /// Optional - An Action to call when the Timer completes
        /// </param>
        /// <param name="onUpdate">
        /// Optional - On every frame for the duration of the timer this Action is called
        /// with the elapsed time passed in as an argument that can be accessed via lambda
        /// </param>
        /// <param name="autoDestroyOwner"> Whether to use cancel timer on MonoBehaviour destroy</param>
        /// <returns></returns>
        public static Timer DelayFrameAction(int frame, Action onComplete,
            Action<float> onUpdate = null, MonoBehaviour autoDestroyOwner = null) {
            // If given no actions to execute, don't create a timer. It's going to not do anything.
            if (onComplete == null && onUpdate == null) {
                return null;
            }

            if (_manager == null) {
                Init();
            }

            // frameCount, timer and isFinished are captured by the lambda below, so each call gets
            // its own counter.
            int frameCount = 0;
            Timer timer = null;
            bool isFinished = false;
            // The duration is only a large ceiling; completion comes from counting onUpdate calls,
            // which happen once per manager Update. Unscaled time is used, so the elapsed value
            // passed to onUpdate is in real seconds.
            timer = new Timer(100000, onComplete, (time) => {
                onUpdate?.Invoke(time);
                // Counting starts on the first Update after registration. frame 1 finishes on that
                // first Update, and so does a frame of 0 or less, because ++frameCount is already
                // 1.
                if (++frameCount >= frame) {
                    // timer is assigned before the manager can call this lambda, so it is not null
                    // here. Cancelling makes the manager drop the timer at the end of this pass.
                    Cancel(timer);
                    // isFinished limits onComplete to a single call from this lambda.
                    if (!isFinished) {
                        onComplete?.Invoke();
                        isFinished = true;
                    }
                }
            }, false, true, autoDestroyOwner);
            _manager.RegisterTimer(timer);
            return timer;
        }

        /// <summary>
        /// Begins a Timer to fire an Action repeatedly over a fixed interval or a given duration.
        /// </summary>
        /// <param name="interval">
        /// How much time, in seconds, should pass before the onComplete is fired each time
        /// (it will loop until you cancel it).
        /// </param>
        /// <param name="onComplete">
        /// Optional - An Action to call when the timer completes. Fires at the end of each interval.
        /// </param>
        /// <param name="onUpdate">
        /// Optional - On every frame for the duration of the timer this Action is called
        /// with the elapsed time passed in as an argument that can be accessed via lambda
        /// </param>
        /// <param name="useRealTime">will this loop-action use realTime as a basis(if will, it won't suspend when game paused)</param>
        /// <param name="executeOnStart">execute onComplete immediately(for cases that need to execute few seconds latter and immediately once)</param>
        /// <param name="autoDestroyOwner"> Whether to use cancel timer on MonoBehaviour destroy</param>
        /// <returns></returns>
        public static Timer LoopAction(float interval, Action onComplete,
            Action<float> onUpdate = null, bool useRealTime = false, bool executeOnStart = false, MonoBehaviour autoDestroyOwner = null) {
            // If given no actions to execute, don't create a timer. It's going to not do anything.
            if (onComplete == null && onUpdate == null) {
                return null;
            }

            if (Timer._manager == null) {
                Timer.Init();
            }

            // executeOnStart runs onComplete synchronously before the timer exists, so it adds one
            // call on top of the interval firings.
            if (executeOnStart && onComplete != null) {
                onComplete();
            }

            // A looped timer restarts from the current time whenever it fires, so overshoot is not
            // carried over. With interval 1 starting at 0, a frame landing at 1.03 fires it, and
            // the next firing comes at 2.03.
            var timer = new Timer(interval, onComplete, onUpdate, true, useRealTime, autoDestroyOwner);
            _manager.RegisterTimer(timer);
            return timer;
        }

        public static Timer LoopAction(float interval, int count, Action onComplete,
            Action<float> onUpdate = null, Action onFinished = null, bool useRealTime = false,
            bool executeOnStart = false, MonoBehaviour autoDestroyOwner = null) {
            // Unlike the other factories, onFinished alone is enough to create a timer.
            if (onComplete == null && onUpdate == null && onFinished == null) {
                return null;
            }

            if (Timer._manager == null) {
                Timer.Init();
            }

            // This int counts completed intervals. It and isFinished are shared
            // across all firings through the local function.
            int completedCount = 0;
            Timer timerAction = null;
            bool isFinished = false;

            void loopCompleted() {
                // This branch runs when the count was already met: a count of 0 or less on the
                // first call, or a firing after executeOnStart used up the count. onComplete is
                // skipped and only the finish runs.
                if (completedCount >= count) {
                    Timer.Cancel(timerAction);
                    if (!isFinished) {
                        onFinished?.Invoke();
                        isFinished = true;
                    }
                } else {
                    onComplete?.Invoke();
                    // Example: count 3 with executeOnStart. The immediate call takes the counter
                    // to 1, the next two intervals take it to 2 and 3, and that third call cancels
                    // and runs onFinished, so onComplete runs three times in total.
                    if (++completedCount >= count) {
                        Timer.Cancel(timerAction);
                        if (!isFinished) {
                            onFinished?.Invoke();
                            isFinished = true;
                        }
                    }
                }
            }

            // This call happens before timerAction is assigned, so if it uses up the count, Cancel
            // receives null and does nothing. The timer built next then cancels itself on its
            // first interval through the first branch, and isFinished stops onFinished from
            // running twice.
            if (executeOnStart) {
                loopCompleted();
            }

            // loopCompleted takes the place of onComplete as the timer's callback, so every
            // interval goes through the counter.
            timerAction = new Timer(interval, loopCompleted, onUpdate, true, useRealTime, autoDestroyOwner);

            _manager.RegisterTimer(timerAction);
            return timerAction;
        }

        /// <summary>
        /// Begins a Timer to delay the firing of an Action for a given duration or fire an action
        /// repeatedly over a duration.
        /// </summary>
        /// <param name="duration">How much time (in seconds) should elapse before onComplete fires</param>
        /// <param name="onComplete">
        /// Optional - An Action to call when the Timer completes
        /// </param>
        /// <param name="onUpdate">
        /// Optional - On every frame for the duration of the timer this Action is called
        /// with the elapsed time passed in as an argument that can be accessed via lambda
        /// </param>
        /// <param name="useRealTime"> whether to use unscaled delta-time</param>
        /// <param name="autoDestroyOwner"> Whether to use cancel timer on MonoBehaviour destroy</param>
        /// <returns></returns>
        public static Timer PersistenceDelayAction(float duration, Action onComplete,
            Action<float> onUpdate = null, bool useRealTime = false, MonoBehaviour autoDestroyOwner = null) {
            // If given no actions to execute, don't create a timer. It's going to not do anything.
            if (onComplete == null && onUpdate == null) {
                return null;
            }
            if (Timer._manager == null) {
                Timer.Init();
            }

            // This works like DelayAction, except the timer is queued on the persistence list, so
            // CancelAllRegisteredTimers and the pause and resume-all calls skip it.
            var timer = new Timer(duration, onComplete, onUpdate, false, useRealTime, autoDestroyOwner);
            _manager.RegisterPersistenceTimer(timer);
            return timer;
        }

        /// <summary>
        /// Begins a Timer to delay the firing of an Action for a given duration or fire an action
        /// repeatedly over a duration.
        /// </summary>
        /// <param name="frame">How many frames should elapse before onComplete fires</param>
        /// <param name="onComplete">
        /// Optional - An Action to call when the Timer completes
        /// </param>
        /// <param name="onUpdate">
        /// Optional - On every frame for the duration of the timer this Action is called
        /// with the elapsed time passed in as an argument that can be accessed via lambda
        /// </param>
        /// <param name="autoDestroyOwner"> Whether to use cancel timer on MonoBehaviour destroy</param>
        /// <returns></returns>
        public static Timer PersistenceDelayFrameAction(int frame, Action onComplete,
            Action<float> onUpdate = null, MonoBehaviour autoDestroyOwner = null) {
            // If given no actions to execute, don't create a timer. It's going to not do anything.
            if (onComplete == null && onUpdate == null) {
                return null;
            }
            if (_manager == null) {
                Init();
            }

            int frameCount = 0;
            Timer timer = null;
            bool isFinished = false;
            // Frame counting works as in DelayFrameAction, except the timer is registered on the
            // persistence list.
            timer = new Timer(100000, onComplete, (time) => {
                onUpdate?.Invoke(time);
                if (++frameCount >= frame) {
                    Cancel(timer);
                    if (!isFinished) {
                        onComplete?.Invoke();
                        isFinished = true;
                    }
                }
            }, false, true, autoDestroyOwner);
            _manager.RegisterPersistenceTimer(timer);
            return timer;
        }

        /// <summary>
        /// Begins a Timer to fire an Action repeatedly over a fixed interval or a given duration.
        /// </summary>
        /// <param name="interval">
        /// How much time, in seconds, should pass before the onComplete is fired each time
        /// (it will loop until you cancel it).
        /// </param>
        /// <param name="onComplete">
        /// Optional - An Action to call when the timer completes. Fires at the end of each interval.
        /// </param>
        /// <param name="onUpdate">
        /// Optional - On every frame for the duration of the timer this Action is called
        /// with the elapsed time passed in as an argument that can be accessed via lambda
        /// </param>
        /// <param name="useRealTime">will this loop-action use realTime as a basis(if will, it won't suspend when game paused)</param>
        /// <param name="executeOnStart">execute onComplete immediately(for cases that need to execute few seconds latter and immediately once)</param>
        /// <param name="autoDestroyOwner"> Whether to use cancel timer on MonoBehaviour destroy</param>
        /// <returns></returns>
        public static Timer PersistenceLoopAction(float interval, Action onComplete,
            Action<float> onUpdate = null, bool useRealTime = false, bool executeOnStart = false, MonoBehaviour autoDestroyOwner = null) {
            // If given no actions to execute, don't create a timer. It's going to not do anything.
            if (onComplete == null && onUpdate == null) {
                return null;
            }

            if (Timer._manager == null) {
                Timer.Init();
            }

            if (executeOnStart && onComplete != null) {
                onComplete();
            }

            // This matches LoopAction, including the synchronous executeOnStart call, but
            // registers on the persistence list.
            var timer = new Timer(interval, onComplete, onUpdate, true, useRealTime, autoDestroyOwner);
            _manager.RegisterPersistenceTimer(timer);
            return timer;
        }

        public static Timer PersistenceLoopAction(float interval, int count, Action onComplete,
            Action<float> onUpdate = null, Action onFinished = null, bool useRealTime = false,
            bool executeOnStart = false, MonoBehaviour autoDestroyOwner = null) {
            if (onComplete == null && onUpdate == null && onFinished == null) {
                return null;
            }

            if (Timer._manager == null) {
                Timer.Init();
            }

            int completedCount = 0;
            Timer timerAction = null;
            bool isFinished = false;

            void loopCompleted() {
                if (completedCount >= count) {
                    Timer.Cancel(timerAction);
                    if (!isFinished) {
                        onFinished?.Invoke();
                        isFinished = true;
                    }
                } else {
                    onComplete?.Invoke();
                    if (++completedCount >= count) {
                        Timer.Cancel(timerAction);
                        if (!isFinished) {
                            onFinished?.Invoke();
                            isFinished = true;
                        }
                    }
                }
            }

            if (executeOnStart) {
                loopCompleted();
            }

            // The count logic matches the counted LoopAction, and the timer goes to the
            // persistence list.
            timerAction = new Timer(interval, loopCompleted, onUpdate, true, useRealTime, autoDestroyOwner);

            _manager.RegisterPersistenceTimer(timerAction);
            return timerAction;
        }
        /// <summary>
        /// This wrapper accepts null, so handles from factories that returned null can be passed
        /// straight in.
        /// </summary>
        public static void Cancel(Timer timer) {
            if (timer != null) {
                timer.Cancel();
            }
        }

        public static void Pause(Timer timer) {
            if (timer != null) {
                timer.Pause();
            }
        }

        public static void Resume(Timer timer) {
            if (timer != null) {
                timer.Resume();
            }
        }

        /// <summary>
        /// Cancels all timers registered with the global Timer.TimerManager. Does not cancel persisting timers.
        /// </summary>
        /// @remarks The global Timer.TimerManager is sometimes used to manage timers
        /// with no particular owner like Util.log.
        public static void CancelAllRegisteredTimers() {
            // Without a manager no timer has been registered, so there is nothing to cancel.
            if (_manager != null)
                _manager.CancelAllTimers();
        }

        /// <summary>
        /// Pauses all timers registered with the global Timer.TimerManager. Does not pause persisting timers.
        /// </summary>
        /// @remarks The global Timer.TimerManager is sometimes used to manage timers
        /// with no particular owner like Util.log.
        public static void PauseAllRegisteredTimers() {
            if (_manager != null)
                _manager.PauseAllTimers();
        }

        /// <summary>
        /// Resumes all timers registered with the global Timer.TimerManager. Does not resume persisting timers.
        /// </summary>
        /// @remarks The global Timer.TimerManager is sometimes used to manage timers
        /// with no particular owner like Util.log.
        public static void ResumeAllRegisteredTimers() {
            if (_manager != null)
                _manager.ResumeAllTimers();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Cancels this Timer.
        /// </summary>
        public void Cancel() {
            if (isDone) {
                return;
            }

            // The cancel snapshot makes isCancelled, and so isDone, true, and the manager removes
            // the timer on its next pass. Clearing the pause snapshot afterwards means a cancelled
            // timer reports isPaused as false.
            _timeElapsedBeforeCancel = GetTimeElapsed();
            _timeElapsedBeforePause = null;
        }

        /// <summary>
        /// Pauses this Timer if it is not paused, already cancelled, or already completed.
        /// </summary>
        public void Pause() {
            if (isPaused || isDone) {
                return;
            }
            // Setting this snapshot is what makes isPaused true. Update then shifts _startTime on
            // every frame while it stays set.
            _timeElapsedBeforePause = GetTimeElapsed();
        }

        /// <summary>
        /// Resumes this timer if it is paused, if it is not already cancelled or already completed.
        /// </summary>
        public void Resume() {
            if (!isPaused || isDone) {
                return;
            }

            // Nothing else is needed on resume, because the paused frames were already absorbed
            // into _startTime.
            _timeElapsedBeforePause = null;
        }

        /// <summary>
        /// Returns just how much time has elapsed on this Timer.
        /// </summary>
        /// <returns>Time in seconds elapsed</returns>
        public float GetTimeElapsed() {
            // Completion, or the fire time having passed, takes priority over any snapshot and
            // clamps the result to duration. Otherwise a cancel snapshot beats a pause snapshot,
            // which beats the live reading.
            if (isCompleted || GetWorldTime() >= GetFireTime()) {
                return duration;
            }

            // Example: usesRealTime false, _startTime 4, Time.time 5.5, duration 3 and no
            // snapshots. Since 5.5 is below 7, the result is 1.5.
            return (_timeElapsedBeforeCancel ?? (_timeElapsedBeforePause ?? (GetWorldTime() - _startTime)));
        }

        /// <summary>
        /// Quick access to the Time remaining on this Timer.
        /// </summary>
        /// <returns>Time in seconds till completion</returns>
        public float GetTimeRemaining() {
            // For a non-negative duration this stays at or above 0, because elapsed is clamped to
            // duration once the fire time passes.
            return duration - GetTimeElapsed();
        }

        /// <summary>
        /// Quick access for getting the ratio of Time elapsed on this timer.
        /// Useful (e.g.) for tweening values.
        /// </summary>
        /// <returns>
        /// A float between <c>0</c> and <c>1</c> with 0 being the Timer just started and 1 being it's complete.
        /// </returns>
        public float GetRatioComplete() {
            // With duration 0 the elapsed value is also 0, so this is 0/0, which is NaN in float
            // arithmetic.
            return GetTimeElapsed() / duration;
        }

        /// <summary>
        /// Quick access for getting the ratio of Time remaining on this timer.
        /// Useful (e.g.) for tweening values.
        /// </summary>
        /// <returns>
        /// A float between <c>0</c> and <c>1</c> with 0 being the Timer being complete and 1 just starting.
        /// </returns>
        public float GetRatioRemaining() {
            return GetTimeRemaining() / duration;
        }
        #endregion

        #region Properties

        /// <summary>
        /// How long this is set to run
        /// </summary>
        public float duration {
            get;
            private set;
        }

        /// <summary>
        /// Whether this Timer should repeat itself
        /// </summary>
        public bool isLooped {
            get;
            // Update reads this each time the timer fires, so setting it to false on a running
            // loop makes the next firing complete the timer.
            set;
        }

        /// <summary>
        /// Whether this Timer has completed
        /// </summary>
        public bool isCompleted {
            get;
            // Only Update sets this, and only on a non-looped firing, so looped timers never
            // complete on their own.
            private set;
        }

        /// <summary>
        /// Whether the timer uses the real time interval since start up or not. When set to
        /// true, the delta time elapsed since the last frame is ignored.
        /// </summary>
        public bool usesRealTime {
            // Makes GetWorldTime use Time.realtimeSinceStartup instead of Time.time, which follows
            // Time.timeScale.
            get;
            private set;
        }

        /// <summary>
        /// Whether this Timer is currently paused.
        /// </summary>
        public bool isPaused {
            get {
                return _timeElapsedBeforePause.HasValue;
            }
        }

        /// <summary>
        /// Whether this Timer has been cancelled
        /// </summary>
        public bool isCancelled {
            get {
                return _timeElapsedBeforeCancel.HasValue;
            }
        }

        /// <summary>
        /// Whether this Timer has either Cancelled or Completed.
        /// </summary>
        public bool isDone {
            get {
                // Any of the three ends the timer for good, since no code clears isCompleted or
                // the cancel snapshot, and the manager then drops it.
                return (isCompleted || isCancelled || isOwnerDestroyed);
            }
        }
        #endregion

        #region Private Methods
        private bool isOwnerDestroyed {
            // The owner was destroyed if we have an owner object but it's null, as a unity object this means it's destroyed
            get {
                // _hasAutoDestroyOwner separates "no owner given" from "owner destroyed", because
                // both read as null at this point.
                return _hasAutoDestroyOwner && (_autoDestroyOwner == null);
            }
        }
        /// <summary>
        /// Initializes a new instance of the Timer class.
        /// </summary>
        /// <param name="duration">How long this Timer should run</param>
        /// <param name="onComplete">Optional - What to do on complete</param>
        /// <param name="onUpdate">Optional - What to do on every update</param>
        /// <param name="isLooped">does this Timer repeat itself when complete?</param>
        /// <param name="usesRealTime">does this Timer use real world time as opposed to scaled time(i.e. still in after pause)</param>
        /// <param name="autoDestroyOwner">optional - enables you to pass in a monobehaviour and the timer will auto-destroy when that monobehaviour is destroyed</param>
        private Timer(float duration, Action onComplete, Action<float> onUpdate, bool isLooped, bool usesRealTime,
            MonoBehaviour autoDestroyOwner) {
            this.duration = duration;
            this._onComplete = onComplete;
            this._onUpdate = onUpdate;
            this.isLooped = isLooped;
            this.usesRealTime = usesRealTime;

            this._autoDestroyOwner = autoDestroyOwner;
            this._hasAutoDestroyOwner = autoDestroyOwner != null;

            // Timing starts at construction, not when the manager merges the timer on its next
            // Update.
            this._startTime = GetWorldTime();
            this._lastUpdateTime = _startTime;
        }

        private static void Init() {
            if (Timer._manager == null) {
                // An existing TimerManager in the scene is reused before a new GameObject is
                // created.
                var findObjectOfType = UnityEngine.Object.FindObjectOfType<TimerManager>();
                if (findObjectOfType != null) {
                    Timer._manager = findObjectOfType;
                } else {
                    Timer._manager = new GameObject("TimerManager").AddComponent<TimerManager>();
                }
                // DontDestroyOnLoad is applied to the root object. A found manager nested under
                // another object therefore keeps that whole hierarchy alive across scene loads,
                // along with every timer list it holds.
                UnityEngine.Object.DontDestroyOnLoad(Timer._manager.gameObject.transform.root.gameObject);
            }
        }

        private float GetWorldTime() {
            // Time.time stops advancing when Time.timeScale is 0, so scaled timers stall then,
            // while realtimeSinceStartup keeps moving.
            return usesRealTime ? Time.realtimeSinceStartup : Time.time;
        }

        private float GetFireTime() {
            return _startTime + duration;
        }

        /// <summary>
        /// Measures the time since the previous Update. It is used only to shift _startTime while
        /// the timer is paused.
        /// </summary>
        private float GetTimeDelta() {
            return GetWorldTime() - _lastUpdateTime;
        }

        #region Collection and Iteration Methods
        /// <summary>
        /// Update function for instances of the Timer class. Automatically
        /// called by the TimerManager, there is no need for the user to call this method.
        /// </summary>
        private void Update() {
            // A done timer does nothing here, and the manager removes it right after this call.
            if (isDone) {
                return;
            }

            // Example: paused right after an Update at 12 with _startTime 10. Updates at 13 and 14
            // move _startTime to 11 and then 12, so after resuming at 14 the live elapsed reading
            // is 2, the same as at the pause.
            if (isPaused) {
                // The timer adjusts the _startTime and _lastUpdateTime values to ensure a proper elapsed time is returned after the pause expires
                // Without adjusting, the timer would count the pause time as much as the timer duration
                _startTime += GetTimeDelta();
                _lastUpdateTime = GetWorldTime();
                return;
            }

            // Stamping the update time before the callbacks keeps the next paused-frame delta
            // measured from this frame.
            _lastUpdateTime = GetWorldTime();

            if (_onUpdate != null) {
                // Callback exceptions are logged and swallowed, so one failing callback does not
                // skip this timer's completion check or stop the manager's loop over the other
                // timers.
                try {
                    _onUpdate(GetTimeElapsed());
                } catch (Exception e) {
                    UnityEngine.Debug.LogError(e);
                }
            }

            // The fire-time check does not re-read isDone, so a timer cancelled inside onUpdate
            // still runs onComplete in this frame if its fire time has passed.
            if (GetWorldTime() >= GetFireTime()) {
                if (_onComplete != null) {
                    try {
                        _onComplete();
                    } catch (Exception e) {
                        UnityEngine.Debug.LogError(e);
                    }
                }

                if (isLooped) {
                    // The loop restarts from now, so isCompleted never becomes true for a looped
                    // timer.
                    this._startTime = GetWorldTime();
                } else {
                    isCompleted = true;
                }
            }
        }
        #endregion
        #endregion

        #region Fields

        /// <summary>
        /// One manager is shared by every Timer. Init sets it, and replaces it when it has been
        /// destroyed.
        /// </summary>
        private static TimerManager _manager;

        private readonly Action _onComplete;

        private readonly Action<float> _onUpdate;
        /// <summary>
        /// _startTime is not fixed: it moves forward while the timer is paused and jumps to the
        /// firing time on each loop.
        /// </summary>
        private float _startTime;
        private float _lastUpdateTime;
        /// <summary>
        /// These hold elapsed seconds at cancel or pause, and null means not cancelled or not
        /// paused. Whether they hold a value is all that isCancelled and isPaused check.
        /// </summary>
        private float? _timeElapsedBeforeCancel;
        private float? _timeElapsedBeforePause;
        private readonly MonoBehaviour _autoDestroyOwner;
        private readonly bool _hasAutoDestroyOwner;
        #endregion
    }
}
