/*
 * A static publish/subscribe hub that lets gameplay, camera, audio and menu code signal each other
 * through named events instead of holding references to one another. Callers pick a value from the
 * Events enum and pass it to one of the RaiseEvent overloads. That overload compares the value
 * against its branches and synchronously invokes the matching static event, passing the argument
 * if that overload takes one. Subscribers attach handlers to the On* events. Events whose handlers
 * need data (a Level, a float speed, touch data or a GameObject) can only be delivered by the
 * overload that takes that argument. If no handler is attached, raising an event does nothing,
 * apart from the explicit guards that throw or log.
 */
using System;
using UnityEngine;


namespace Assets.Scripts.Gameplay
{
    /// <summary>
    /// Only static members are declared, so nothing is instantiated and every event is shared by
    /// the whole program. A subscriber stays referenced by a static event until it removes its
    /// handler with -=, even after the subscriber itself is no longer used.
    /// </summary>
    public abstract class EventManager
    {
        /// <summary>
        /// These values are the keys accepted by every RaiseEvent overload. A value has an effect
        /// only if the overload it is passed to has a branch for it. A value with no branch in that
        /// overload is ignored without any error, so adding a new event means declaring a delegate
        /// and event and adding a branch to the matching overload.
        /// </summary>
        public enum Events
        {
            BackButtonClicked,
            ButtonDown,
            CameraStartPanning,
            CameraDonePanning,
            CameraShake,
            CanSwitchTo3D,
            CannotSwitchTo3D,
            CanSlide,
            CannotSlide,
            CubeMoved,
            CubeTouched,
            GameplayStarted,
            InvalidMove,
            InvalidMoveEnd,
            /// <summary>
            /// Delivered only by the RaiseEvent(Events, Level) overload; the parameterless overload
            /// throws for it when handlers are attached.
            /// </summary>
            LevelLoaded,
            LevelSelectionStart,
            LevelRestarted,
            LevelWon,
            LevelWonFirstTime,
            LoadLevelTitle,
            MenuButtonClicked,
            MoveToNextLevel,
            MusicButtonClicked,
            MusicOff,
            MusicOn,
            PostDialoguAnimComplete,
            PostStoryStart,
            PreStoryStart,
            RotateObjectEnd,
            ShowWinScreen,
            ShowCubeFirstTimeStart,
            ShowCubeFirstTimeEnd,
            SoundsButtonClicked,
            SwipeToNextWorld,
            StatsLoaded,
            SwitchTo3DStart,
            SwitchTo2DStart,
            SwitchToSlide,
            SwitchToRotate,
            /// <summary>
            /// Delivered only by the RaiseEvent(Events, TouchEventArgs) overload, which forwards
            /// the touch data to handlers.
            /// </summary>
            SwipeDetected,
            TriangleMoved,
            TriangleTouched,
            /// <summary>
            /// Delivered only by the RaiseEvent(Events, GameObject) overload; the parameterless
            /// overload logs an error for it instead of invoking handlers.
            /// </summary>
            TriangleMoveEnd,
            /// <summary>
            /// Delivered only by the RaiseEvent(Events, float) overload; the parameterless overload
            /// throws for it when handlers are attached.
            /// </summary>
            TriangleSpeedUpdated,
            TriangleStickEnd,
            TriangleEnteredWinState,
            TriangleExitedWinState,
            TrianglesCreatedFinished,
            TriangleWarpEnd,
            TriangleStuckTogether,
            UndoClicked,
            WinScreenLoaded,
            WinAnimationState1,
            WinAnimationState2,
            worldOnePigRessurection,
            worldSelectionStart,
            worldNewlyWon,
            worldCompleteThud,
        

        }

        /// <summary>
        /// Handlers receive the Level object passed by the caller of RaiseEvent(Events.LevelLoaded,
        /// level); the event does not check that object.
        /// </summary>
        public delegate void LevelLoadedAction(Level level);
        public static event LevelLoadedAction OnLevelLoaded;

        public delegate void LoadLevelTitleAction();
        public static event LoadLevelTitleAction OnLoadLevelTitle;

        public delegate void GameplayStartedAction();
        public static event GameplayStartedAction OnGameplayStarted;

        public delegate void LevelWonAction();
        public static event LevelWonAction OnLevelWon;

        public delegate void LevelWonFirstAction();
        public static event LevelWonFirstAction OnLevelWonFirstTime;

        public delegate void ShowWinScreenAction();
        public static event ShowWinScreenAction OnShowWinScreen;

        public delegate void WinScreenLoadedAction();
        public static event WinScreenLoadedAction OnWinScreenLoaded;

        public delegate void MoveToNextLevelAction();
        public static event MoveToNextLevelAction OnMoveToNextLevel;

        public delegate void LevelRestartAction();
        public static event LevelRestartAction OnLevelRestart;

        public delegate void UndoAction();
        public static event UndoAction OnUndo;

        public delegate void SwitchTo3DStart();
        public static event SwitchTo3DStart OnSwitchTo3DStart;

        public delegate void CanSwitchTo3D();
        public static event CanSwitchTo3D OnCanSwitchTo3D;

        public delegate void CannotSwitchTo3D();
        public static event CannotSwitchTo3D OnCannotSwitchTo3D;

        public delegate void SwitchTo2DStart();
        public static event SwitchTo2DStart OnSwitchTo2DStart;

        public delegate void RotateObjectEnd();
        public static event RotateObjectEnd OnRotateObjectEnd;

        public delegate void CubeMovedAction();
        public static event CubeMovedAction OnCubeMoved;

        public delegate void CubeTouchedAction();
        public static event CubeTouchedAction OnCubeTouched;

        public delegate void ShowCubeFirstTime();
        public delegate void ShowCubeFirstTimeComplete();
        /// <summary>
        /// The start and end events both use the ShowCubeFirstTime delegate type, so their handlers
        /// have the same parameterless signature.
        /// </summary>
        public static event ShowCubeFirstTime OnShowCubeFirstTimeStart;
        public static event ShowCubeFirstTime OnShowCubeFirstTimeEnd;

        public delegate void SwitchToSlide();
        public static event SwitchToSlide OnSwitchToSlide;

        public delegate void SwitchToRotate();
        public static event SwitchToRotate OnSwitchToRotate;

        public delegate void CanSlide();
        public static event CanSlide OnCanSlide;

        public delegate void CannotSlide();
        public static event CannotSlide OnCannotSlide;

        public delegate void TrianglesCreatedFinished();
        public static event TrianglesCreatedFinished OnTrianglesCreatedFinished;

        public delegate void TriangleMovedAction();
        public static event TriangleMovedAction OnTriangleMoved;

        /// <summary>
        /// Handlers receive the GameObject supplied to the GameObject overload; the log message in
        /// the parameterless overload calls this object the active triangle.
        /// </summary>
        public delegate void TriangleMoveEndAction(GameObject eventObject);
        public static event TriangleMoveEndAction OnTriangleMoveEnd;

        public delegate void TriangleWarpEndAction(GameObject eventObject);
        public static event TriangleWarpEndAction OnTriangleWarpEnd;

        public delegate void TriangleStickEnd();
        public static event TriangleStickEnd OnTriangleStickEnd;

        public delegate void InvalidMove();
        public static event InvalidMove OnInvalidMove;

        public delegate void InvalidMoveEnd();
        public static event InvalidMoveEnd OnInvalidMoveEnd;

        public delegate void TriangleEnteredWinState();
        public static event TriangleEnteredWinState OnTriangleEnteredWinState;

        public delegate void TriangleExitedWinState();
        public static event TriangleExitedWinState OnTriangleExitedWinState;

        /// <summary>
        /// Handlers receive the raw float given to the float overload, with no clamping or unit
        /// conversion here.
        /// </summary>
        public delegate void TriangleSpeedUpdated(float speed);
        public static event TriangleSpeedUpdated OnTriangleSpeedUpdated;

        public delegate void MenuButtonClickedAction();
        public static event MenuButtonClickedAction OnMenuButtonClicked;

        public delegate void BackButtonClickedAction();
        public static event BackButtonClickedAction OnBackButtonClicked;

        public delegate void MusicButtonClickedAction();
        public static event MusicButtonClickedAction OnMusicButtonClicked;

        public delegate void SoundsButtonClickedAction();
        public static event SoundsButtonClickedAction OnSoundsButtonClicked;

        public delegate void ButtonDownAction();
        public static event ButtonDownAction OnButtonDown;

        public delegate void MusicOn();
        public static event MusicOn OnMusicOn;

        public delegate void MusicOff();
        public static event MusicOff OnMusicOff;

        public delegate void WinAnimationState1();
        public static event WinAnimationState1 OnWinAnimationState1;

        public delegate void WinAnimationState2();
        public static event WinAnimationState2 OnWinAnimationState2;

        public delegate void TriangleStuckTogether();
        public static event TriangleStuckTogether OnTriangleStuckTogether;

        public delegate void StatsLoadedAction();
        public static event StatsLoadedAction OnStatsLoaded;

        public delegate void WorldSelectionStarted();
        public static event WorldSelectionStarted OnWorldSelectionStart;

        public delegate void LevelSelectionStarted();
        public static event LevelSelectionStarted OnLevelSelectionStart;

        public delegate void PreStoryStarted();
        public static event PreStoryStarted OnPreStoryStart;

        public delegate void PostStoryStarted();
        public static event PostStoryStarted OnPostStoryStart;

        public delegate void WorldNewlyWon();
        public static event WorldNewlyWon OnWorldNewlyWon;

        public delegate void WorldCompleteThud();
        public static event WorldCompleteThud OnWorldCompleteThud;

        public delegate void SwipeToNextWorld();
        public static event SwipeToNextWorld OnSwipeToNextWorld;

        public delegate void CameraStartPanning();
        public static event CameraStartPanning OnCameraStartPanning;

        public delegate void CameraDonePanning();
        public static event CameraDonePanning OnCameraDonePanning;

        /// <summary>
        /// Handlers receive the TouchEventArgs instance built by whichever code detects the swipe.
        /// </summary>
        public delegate void SwipeDetected(TouchEventArgs e);
        public static event SwipeDetected OnSwipeDetected;

        public delegate void CameraShake();
        public static event CameraShake OnCameraShake;

        /// <summary>
        /// Dispatches events that carry no data. Every branch below is checked in turn instead of
        /// stopping at the first match, but each enum value appears in at most one branch, so a
        /// call reaches at most one event. Example: RaiseEvent(Events.CubeMoved) with two handlers
        /// attached passes the guards, matches only the CubeMoved branch, and runs both handlers in
        /// the order they were attached. If a handler throws, the remaining handlers of that event
        /// are skipped and the exception reaches the caller.
        /// </summary>
        public static void RaiseEvent(Events eventName)
        {
            // These guards stop data-carrying events from being raised without their data, but
            // only when someone is subscribed. With no subscribers the call falls through every
            // branch and does nothing.
            if (eventName == Events.LevelLoaded && OnLevelLoaded != null)
            {
                throw new Exception("Level loaded requires Level to be passed to RaiseEvent method call as second argument");
            }
            else if (eventName == Events.TriangleSpeedUpdated && OnTriangleSpeedUpdated != null)
            {
                throw new Exception("Level loaded requires Level to be passed to RaiseEvent method call as second argument");
            }

            // Each branch tests for null before invoking, because calling an event field with no
            // handlers throws a NullReferenceException. The invocation uses the delegate list as
            // it is when the call starts, so a handler that unsubscribes during the call does not
            // stop the other handlers already in that list from running.
            if (eventName == Events.LoadLevelTitle && OnLoadLevelTitle != null)
            {
                OnLoadLevelTitle();
            }

            if (eventName == Events.GameplayStarted && OnGameplayStarted != null)
            {
                OnGameplayStarted();
            }

            if (eventName == Events.TriangleMoved && OnTriangleMoved != null)
            {
                OnTriangleMoved();
            }

            if (eventName == Events.TriangleStickEnd && OnTriangleStickEnd != null)
            {
                OnTriangleStickEnd();
            }

            if (eventName == Events.TriangleEnteredWinState && OnTriangleEnteredWinState != null)
            {
                OnTriangleEnteredWinState();
            }

            if (eventName == Events.TriangleExitedWinState && OnTriangleExitedWinState != null)
            {
                OnTriangleExitedWinState();
            }

            if (eventName == Events.TrianglesCreatedFinished && OnTrianglesCreatedFinished != null)
            {
                OnTrianglesCreatedFinished();
            }

            if (eventName == Events.InvalidMove && OnInvalidMove != null)
            {
                OnInvalidMove();
            }

            if (eventName == Events.InvalidMoveEnd && OnInvalidMoveEnd != null)
            {
                OnInvalidMoveEnd();
            }

            if (eventName == Events.CubeMoved && OnCubeMoved != null)
            {
                OnCubeMoved();
            }

            if (eventName == Events.CubeTouched && OnCubeTouched != null)
            {
                OnCubeTouched();
            }

            if (eventName == Events.LevelWon && OnLevelWon != null)
            {
                OnLevelWon();
            }

            if (eventName == Events.ShowWinScreen && OnShowWinScreen != null)
            {
                OnShowWinScreen();
            }

            if (eventName == Events.WinScreenLoaded && OnWinScreenLoaded != null)
            {
                OnWinScreenLoaded();
            }

            if (eventName == Events.MoveToNextLevel && OnMoveToNextLevel != null)
            {
                OnMoveToNextLevel();
            }

            if (eventName == Events.StatsLoaded && OnStatsLoaded != null)
            {
                OnStatsLoaded();
            }

            // The enum names SwitchTo2DStart and SwitchTo3DStart map onto events of the same name
            // prefixed with On. A few pairs below differ, so match on the enum value rather than
            // on the event name.
            if (eventName == Events.SwitchTo2DStart && OnSwitchTo2DStart != null)
            {
                OnSwitchTo2DStart();
            }

            if (eventName == Events.SwitchTo3DStart && OnSwitchTo3DStart != null)
            {
                OnSwitchTo3DStart();
            }

            if (eventName == Events.CanSwitchTo3D && OnCanSwitchTo3D != null)
            {
                OnCanSwitchTo3D();
            }

            if (eventName == Events.CannotSwitchTo3D && OnCannotSwitchTo3D != null)
            {
                OnCannotSwitchTo3D();
            }

            if (eventName == Events.RotateObjectEnd && OnRotateObjectEnd != null)
            {
                OnRotateObjectEnd();
            }

            if (eventName == Events.CameraDonePanning && OnCameraDonePanning != null)
            {
                OnCameraDonePanning();
            }

            if (eventName == Events.CameraStartPanning && OnCameraStartPanning != null)
            {
                OnCameraStartPanning();
            }

            if (eventName == Events.CameraShake && OnCameraShake != null)
            {
                OnCameraShake();
            }

            // The enum value LevelRestarted raises OnLevelRestart.
            if (eventName == Events.LevelRestarted && OnLevelRestart != null)
            {
                OnLevelRestart();
            }

            // The enum value UndoClicked raises OnUndo.
            if (eventName == Events.UndoClicked && OnUndo != null)
            {
                OnUndo();
            }

            if (eventName == Events.MenuButtonClicked && OnMenuButtonClicked != null)
            {
                OnMenuButtonClicked();
            }

            if (eventName == Events.BackButtonClicked && OnBackButtonClicked != null)
            {
                OnBackButtonClicked();
            }

            if (eventName == Events.SoundsButtonClicked && OnSoundsButtonClicked != null)
            {
                OnSoundsButtonClicked();
            }

            if (eventName == Events.MusicButtonClicked && OnMusicButtonClicked != null)
            {
                OnMusicButtonClicked();
            }

            if (eventName == Events.MusicOff && OnMusicOff != null)
            {
                OnMusicOff();
            }

            if (eventName == Events.MusicOn && OnMusicOn != null)
            {
                OnMusicOn();
            }

            // The lowercase enum value worldSelectionStart raises OnWorldSelectionStart; the later
            // world values follow the same lowercase naming.
            if (eventName == Events.worldSelectionStart && OnWorldSelectionStart != null)
            {
                OnWorldSelectionStart();
            }

            if (eventName == Events.LevelSelectionStart && OnLevelSelectionStart != null)
            {
                OnLevelSelectionStart();
            }

            if (eventName == Events.PreStoryStart && OnPreStoryStart != null)
            {
                OnPreStoryStart();
            }

            if (eventName == Events.PostStoryStart && OnPostStoryStart != null)
            {
                OnPostStoryStart();
            }

            if (eventName == Events.SwitchToSlide && OnSwitchToSlide != null)
            {
                OnSwitchToSlide();
            }

            if (eventName == Events.SwitchToRotate && OnSwitchToRotate != null)
            {
                OnSwitchToRotate();
            }

            if (eventName == Events.CanSlide && OnCanSlide != null)
            {
                OnCanSlide();
            }

            if (eventName == Events.CannotSlide && OnCannotSlide != null)
            {
                OnCannotSlide();
            }

            if (eventName == Events.ShowCubeFirstTimeStart && OnShowCubeFirstTimeStart != null)
            {
                OnShowCubeFirstTimeStart();
            }

            if (eventName == Events.ShowCubeFirstTimeEnd && OnShowCubeFirstTimeEnd != null)
            {
                OnShowCubeFirstTimeEnd();
            }

            // Unlike the other branches, this one does not depend on subscribers. Passing
            // TriangleMoveEnd here always logs an error and invokes no handler, because the event
            // needs its GameObject from the other overload.
            if (eventName == Events.TriangleMoveEnd)
            {
                // This logs the error and lets the method continue rather than throwing, so the
                // game keeps running and the remaining branches are still checked; none of them
                // match this value.
                Debug.LogError("Shouldn't call this method without passing in the active triangle.");
            }

            if (eventName == Events.LevelWonFirstTime && OnLevelWonFirstTime != null)
            {
                OnLevelWonFirstTime();
            }

            if(eventName == Events.worldNewlyWon && OnWorldNewlyWon != null)
            {
                OnWorldNewlyWon();
            }

            if(eventName == Events.worldCompleteThud && OnWorldCompleteThud != null)
            {
                OnWorldCompleteThud();
            }

            if (eventName == Events.SwipeToNextWorld && OnSwipeToNextWorld != null)
            {
                OnSwipeToNextWorld();
            }

            if (eventName == Events.ButtonDown && OnButtonDown != null)
            {
                OnButtonDown();
            }

            if (eventName == Events.WinAnimationState1 && OnWinAnimationState1 != null)
            {
                OnWinAnimationState1();
            }

            if (eventName == Events.WinAnimationState2 && OnWinAnimationState2 != null)
            {
                OnWinAnimationState2();
            }

            if (eventName == Events.TriangleStuckTogether && OnTriangleStuckTogether != null)
            {
                OnTriangleStuckTogether();
            }
        }

        /// <summary>
        /// Only LevelLoaded is handled here. For any other enum value this overload does nothing
        /// and gives no error, so the level is silently dropped.
        /// </summary>
        public static void RaiseEvent(Events eventName, Level level)
        {
            // The level is passed through as given. A null level would reach the handlers
            // unchanged.
            if (eventName == Events.LevelLoaded && OnLevelLoaded != null)
            {
                OnLevelLoaded(level);
            }
        }

        /// <summary>
        /// Only TriangleSpeedUpdated is handled here. For example,
        /// RaiseEvent(Events.TriangleSpeedUpdated, 2.5f) hands 2.5 to each attached handler, while
        /// any other enum value is ignored.
        /// </summary>
        public static void RaiseEvent(Events eventName, float speed)
        {
            if (eventName == Events.TriangleSpeedUpdated && OnTriangleSpeedUpdated != null)
            {
                OnTriangleSpeedUpdated(speed);
            }
        }

        /// <summary>
        /// Only SwipeDetected is handled; any other enum value passed with touch data is ignored
        /// without an error.
        /// </summary>
        public static void RaiseEvent(Events eventName, TouchEventArgs e)
        {
            // The nested null check behaves the same as the combined checks in the other
            // overloads. Handlers run only when the event is SwipeDetected and at least one is
            // attached.
            if (eventName == Events.SwipeDetected)
            {
                if (OnSwipeDetected != null)
                {
                    OnSwipeDetected(e);
                }
            }
        }

        /// <summary>
        /// Serves the triangle events that need the GameObject involved. The else-if chain
        /// guarantees that at most one of the two events fires for each call.
        /// </summary>
        public static void RaiseEvent(Events eventName, GameObject eventObject)
        {
            // The eventObject is forwarded as given. Handlers that need to tell triangles apart
            // rely on this reference.
            if (eventName == Events.TriangleMoveEnd && OnTriangleMoveEnd != null)
            {
                OnTriangleMoveEnd(eventObject);
            }
            else if (eventName == Events.TriangleWarpEnd && OnTriangleWarpEnd != null)
            {
                OnTriangleWarpEnd(eventObject);
            }
            else
            {
                // Any event value other than these two, such as CubeMoved, ends here. The error is
                // logged and the method returns normally without throwing.
                Debug.LogError("EventManager: RaiseEvent(Events eventName, GameObject eventObject) called with invalid event passed");
            }
        }
    }
}//namespace
