/*
 * Declares the action set at path /actions/default and a static registry that creates its
 * twenty-two actions and hands them to SteamVR_Input. PreInitialize drives the setup in a fixed
 * order. It creates the set object, has SteamVR_Input build set dictionaries, and creates each
 * action from its path into a private static field. It then fills SteamVR_Input's typed action
 * arrays, and finally has SteamVR_Input build action dictionaries and finish the sets. The set
 * class reaches each action through a virtual property that reads the matching SteamVR_Actions
 * property, which returns GetCopy of its private field, so every accessor relies on PreInitialize
 * having assigned those fields.
 */
namespace Valve.VR
{
    /// <summary>
    /// Subclass of SteamVR_ActionSet that gives typed access to this set's actions. It holds no
    /// fields of its own: every property forwards to a static property of SteamVR_Actions, so each
    /// read runs a new GetCopy call on the shared backing field rather than returning anything
    /// stored on this instance.
    /// </summary>
    public class SteamVR_Input_ActionSet_default : SteamVR_ActionSet
    {
        /// <summary>Can be used to draw poses</summary>
        public virtual SteamVR_Action_Pose Pose
        {
            // The value comes from the static field that PreInitActions fills, so reading this
            // before PreInitialize has run reaches an unassigned field.
            get { return SteamVR_Actions.default_Pose; }
        }

        /// <summary>Can be used to draw skeleton, query finger positions, and do grasp checks for left hand</summary>
        public virtual SteamVR_Action_Skeleton SkeletonLeftHand
        {
            // Left and right hands are separate skeleton actions with their own paths, so each
            // side must be read through its own property.
            get { return SteamVR_Actions.default_SkeletonLeftHand; }
        }

        /// <summary>Can be used to draw skeleton, query finger positions, and do grasp checks for right hand</summary>
        public virtual SteamVR_Action_Skeleton SkeletonRightHand
        {
            get { return SteamVR_Actions.default_SkeletonRightHand; }
        }

        /// <summary>Is it currently on our heads? (Because this is a digital input, you can bind buttons to it in addition to the proximity sensor value.)</summary>
        public virtual SteamVR_Action_Boolean HeadsetOnHead
        {
            // Declared as a boolean action, so it appears in actionsBoolean and
            // actionsNonPoseNonSkeletonIn alongside the button actions.
            get { return SteamVR_Actions.default_HeadsetOnHead; }
        }

        /// <summary>Toggle hint panel on/off</summary>
        public virtual SteamVR_Action_Boolean ToggleHintAction
        {
            get { return SteamVR_Actions.default_ToggleHintAction; }
        }

        /// <summary>Screen further away from user</summary>
        public virtual SteamVR_Action_Boolean ScreenFartherAction
        {
            get { return SteamVR_Actions.default_ScreenFartherAction; }
        }

        /// <summary>Screen closer to user</summary>
        public virtual SteamVR_Action_Boolean ScreenNearerAction
        {
            get { return SteamVR_Actions.default_ScreenNearerAction; }
        }

        /// <summary>Screen bigger</summary>
        public virtual SteamVR_Action_Boolean ScreenBiggerAction
        {
            get { return SteamVR_Actions.default_ScreenBiggerAction; }
        }

        /// <summary>Screen smaller</summary>
        public virtual SteamVR_Action_Boolean ScreenSmallerAction
        {
            get { return SteamVR_Actions.default_ScreenSmallerAction; }
        }

        /// <summary>Screen higher</summary>
        public virtual SteamVR_Action_Boolean ScreenHigherAction
        {
            get { return SteamVR_Actions.default_ScreenHigherAction; }
        }

        /// <summary>Screen lower</summary>
        public virtual SteamVR_Action_Boolean ScreenLowerAction
        {
            get { return SteamVR_Actions.default_ScreenLowerAction; }
        }

        /// <summary>Re-center view of screen</summary>
        public virtual SteamVR_Action_Boolean RecenterAction
        {
            get { return SteamVR_Actions.default_RecenterAction; }
        }

        /// <summary>Hides floor or re-draws</summary>
        public virtual SteamVR_Action_Boolean HideFloorAction
        {
            get { return SteamVR_Actions.default_HideFloorAction; }
        }

        /// <summary>Grip button on either controller</summary>
        public virtual SteamVR_Action_Boolean GrabPinch
        {
            // GrabPinch and GrabGrip are distinct actions with different paths even though their
            // summaries match, so callers must pick the property that matches the action path they
            // mean.
            get { return SteamVR_Actions.default_GrabPinch; }
        }

        /// <summary>Grip button on either controller</summary>
        public virtual SteamVR_Action_Boolean GrabGrip
        {
            get { return SteamVR_Actions.default_GrabGrip; }
        }

        /// <summary>Toggle Sharpening filter on and off</summary>
        public virtual SteamVR_Action_Boolean ToggleSharpeningAction
        {
            get { return SteamVR_Actions.default_ToggleSharpeningAction; }
        }

        /// <summary>Reset all actions in stage</summary>
        public virtual SteamVR_Action_Boolean ResetAllAction
        {
            get { return SteamVR_Actions.default_ResetAllAction; }
        }

        /// <summary>Toggle screen curvature</summary>
        public virtual SteamVR_Action_Boolean CurveScreenAction
        {
            get { return SteamVR_Actions.default_CurveScreenAction; }
        }

        /// <summary>A hold action to reveal first-time flattened screen</summary>
        public virtual SteamVR_Action_Boolean FlattenScreenAction
        {
            get { return SteamVR_Actions.default_FlattenScreenAction; }
        }

        /// <summary>Simulate hardware pause</summary>
        public virtual SteamVR_Action_Boolean PauseAction
        {
            get { return SteamVR_Actions.default_PauseAction; }
        }

        /// <summary>Simulate hardware skip</summary>
        public virtual SteamVR_Action_Boolean SkipAction
        {
            get { return SteamVR_Actions.default_SkipAction; }
        }

        /// <summary>
        /// This is the only output action in the set: its path uses the out segment, and it is
        /// placed in actionsOut and actionsVibration rather than in actionsIn.
        /// </summary>
        public virtual SteamVR_Action_Vibration Haptic
        {
            get { return SteamVR_Actions.default_Haptic; }
        }

    }

        /// <summary>
        /// Static registry holding one backing field per action plus one for the set; only
        /// PreInitialize is public among its methods, and it must run before any public property
        /// here returns a usable value.
        /// </summary>
        public class SteamVR_Actions
        {
            /// <summary>
            /// Backing fields are assigned only in PreInitActions and hold null until then, since
            /// static reference fields start as null; the public properties below read them.
            /// </summary>
            private static SteamVR_Action_Pose p_default_Pose;
            private static SteamVR_Action_Skeleton p_default_SkeletonLeftHand;
            private static SteamVR_Action_Skeleton p_default_SkeletonRightHand;
            private static SteamVR_Action_Boolean p_default_HeadsetOnHead;
            private static SteamVR_Action_Boolean p_default_ToggleHintAction;
            private static SteamVR_Action_Boolean p_default_ScreenFartherAction;
            private static SteamVR_Action_Boolean p_default_ScreenNearerAction;
            private static SteamVR_Action_Boolean p_default_ScreenBiggerAction;
            private static SteamVR_Action_Boolean p_default_ScreenSmallerAction;
            private static SteamVR_Action_Boolean p_default_ScreenHigherAction;
            private static SteamVR_Action_Boolean p_default_ScreenLowerAction;
            private static SteamVR_Action_Boolean p_default_RecenterAction;
            private static SteamVR_Action_Boolean p_default_HideFloorAction;
            private static SteamVR_Action_Boolean p_default_GrabPinch;
            private static SteamVR_Action_Boolean p_default_GrabGrip;
            private static SteamVR_Action_Boolean p_default_ToggleSharpeningAction;
            private static SteamVR_Action_Boolean p_default_ResetAllAction;
            private static SteamVR_Action_Boolean p_default_CurveScreenAction;
            private static SteamVR_Action_Boolean p_default_FlattenScreenAction;
            private static SteamVR_Action_Boolean p_default_PauseAction;
            private static SteamVR_Action_Boolean p_default_SkipAction;
            /// <summary>
            /// Haptic's field has the vibration type, which is why it is listed in actionsVibration
            /// and actionsOut and in no input array.
            /// </summary>
            private static SteamVR_Action_Vibration p_default_Haptic;
            /// <summary>Can be used to draw poses</summary>
            public static SteamVR_Action_Pose default_Pose
            {
                // Returns GetCopy on the backing field, typed to the action class; every default_
                // property below follows the same pattern, so two reads make two separate GetCopy
                // calls.
                get { return p_default_Pose.GetCopy<SteamVR_Action_Pose>(); }
            }
            /// <summary>Can be used to draw skeleton, query finger positions, and do grasp checks for left hand</summary>
            public static SteamVR_Action_Skeleton default_SkeletonLeftHand
            {
                get { return p_default_SkeletonLeftHand.GetCopy<SteamVR_Action_Skeleton>(); }
            }
            /// <summary>Can be used to draw skeleton, query finger positions, and do grasp checks for right hand</summary>
            public static SteamVR_Action_Skeleton default_SkeletonRightHand
            {
                get { return p_default_SkeletonRightHand.GetCopy<SteamVR_Action_Skeleton>(); }
            }
            /// <summary>Is it currently on our heads? (Because this is a digital input, you can bind buttons to it in addition to the proximity sensor value.)</summary>
            public static SteamVR_Action_Boolean default_HeadsetOnHead
            {
                get { return p_default_HeadsetOnHead.GetCopy<SteamVR_Action_Boolean>(); }
            }
            /// <summary>Toggle hint panel on/off</summary>
            public static SteamVR_Action_Boolean default_ToggleHintAction
            {
                get { return p_default_ToggleHintAction.GetCopy<SteamVR_Action_Boolean>(); }
            }
            /// <summary>Screen further away from user</summary>
            public static SteamVR_Action_Boolean default_ScreenFartherAction
            {
                get { return p_default_ScreenFartherAction.GetCopy<SteamVR_Action_Boolean>(); }
            }
            /// <summary>Screen closer to user</summary>
            public static SteamVR_Action_Boolean default_ScreenNearerAction
            {
                get { return p_default_ScreenNearerAction.GetCopy<SteamVR_Action_Boolean>(); }
            }
            /// <summary>Screen bigger</summary>
            public static SteamVR_Action_Boolean default_ScreenBiggerAction
            {
                get { return p_default_ScreenBiggerAction.GetCopy<SteamVR_Action_Boolean>(); }
            }
            /// <summary>Screen smaller</summary>
            public static SteamVR_Action_Boolean default_ScreenSmallerAction
            {
                get { return p_default_ScreenSmallerAction.GetCopy<SteamVR_Action_Boolean>(); }
            }
            /// <summary>Screen higher</summary>
            public static SteamVR_Action_Boolean default_ScreenHigherAction
            {
                get { return p_default_ScreenHigherAction.GetCopy<SteamVR_Action_Boolean>(); }
            }
            /// <summary>Screen lower</summary>
            public static SteamVR_Action_Boolean default_ScreenLowerAction
            {
                get { return p_default_ScreenLowerAction.GetCopy<SteamVR_Action_Boolean>(); }
            }
            /// <summary>Re-center view of screen</summary>
            public static SteamVR_Action_Boolean default_RecenterAction
            {
                get { return p_default_RecenterAction.GetCopy<SteamVR_Action_Boolean>(); }
            }
            /// <summary>Hides floor or re-draws</summary>
            public static SteamVR_Action_Boolean default_HideFloorAction
            {
                get { return p_default_HideFloorAction.GetCopy<SteamVR_Action_Boolean>(); }
            }
            /// <summary>Grip button on either controller</summary>
            public static SteamVR_Action_Boolean default_GrabPinch
            {
                get { return p_default_GrabPinch.GetCopy<SteamVR_Action_Boolean>(); }
            }
            /// <summary>Grip button on either controller</summary>
            public static SteamVR_Action_Boolean default_GrabGrip
            {
                get { return p_default_GrabGrip.GetCopy<SteamVR_Action_Boolean>(); }
            }
            /// <summary>Toggle Sharpening filter on and off</summary>
            public static SteamVR_Action_Boolean default_ToggleSharpeningAction
            {
                get { return p_default_ToggleSharpeningAction.GetCopy<SteamVR_Action_Boolean>(); }
            }
            /// <summary>Reset all actions in stage</summary>
            public static SteamVR_Action_Boolean default_ResetAllAction
            {
                get { return p_default_ResetAllAction.GetCopy<SteamVR_Action_Boolean>(); }
            }
            /// <summary>Toggle screen curvature</summary>
            public static SteamVR_Action_Boolean default_CurveScreenAction
            {
                get { return p_default_CurveScreenAction.GetCopy<SteamVR_Action_Boolean>(); }
            }
            /// <summary>A hold action to reveal first-time flattened screen</summary>
            public static SteamVR_Action_Boolean default_FlattenScreenAction
            {
                get { return p_default_FlattenScreenAction.GetCopy<SteamVR_Action_Boolean>(); }
            }
            /// <summary>Simulate hardware pause</summary>
            public static SteamVR_Action_Boolean default_PauseAction
            {
                get { return p_default_PauseAction.GetCopy<SteamVR_Action_Boolean>(); }
            }
            /// <summary>Simulate hardware skip</summary>
            public static SteamVR_Action_Boolean default_SkipAction
            {
                get { return p_default_SkipAction.GetCopy<SteamVR_Action_Boolean>(); }
            }
            /// <summary>
            /// Unlike the other properties this has no summary, but it reads its field through
            /// GetCopy in the same way.
            /// </summary>
            public static SteamVR_Action_Vibration default_Haptic
            {
                get { return p_default_Haptic.GetCopy<SteamVR_Action_Vibration>(); }
            }
            
            /// <summary>
            /// Fills every typed action array that SteamVR_Input keeps, grouping the same actions
            /// by kind. Because each entry reads a default_ property, PreInitActions must have
            /// filled the backing fields first. An added action has to go into every array that
            /// matches its kind, or lookups by that kind will not see it.
            /// </summary>
            private static void InitializeActionArrays()
            {
                // All 22 actions: the pose, two skeletons, 18 booleans and the vibration output,
                // in the order their fields are declared.
                SteamVR_Input.actions = new SteamVR_Action[] { default_Pose, default_SkeletonLeftHand, default_SkeletonRightHand, default_HeadsetOnHead, default_ToggleHintAction, default_ScreenFartherAction, default_ScreenNearerAction, default_ScreenBiggerAction, default_ScreenSmallerAction, default_ScreenHigherAction, default_ScreenLowerAction, default_RecenterAction, default_HideFloorAction, default_GrabPinch, default_GrabGrip, default_ToggleSharpeningAction, default_ResetAllAction, default_CurveScreenAction, default_FlattenScreenAction, default_PauseAction, default_SkipAction, default_Haptic,  };
                // The 21 input actions, that is everything in actions except Haptic, in the same
                // order.
                SteamVR_Input.actionsIn = new ISteamVR_Action_In[] { default_Pose, default_SkeletonLeftHand, default_SkeletonRightHand, default_HeadsetOnHead, default_ToggleHintAction, default_ScreenFartherAction, default_ScreenNearerAction, default_ScreenBiggerAction, default_ScreenSmallerAction, default_ScreenHigherAction, default_ScreenLowerAction, default_RecenterAction, default_HideFloorAction, default_GrabPinch, default_GrabGrip, default_ToggleSharpeningAction, default_ResetAllAction, default_CurveScreenAction, default_FlattenScreenAction, default_PauseAction, default_SkipAction,  };
                // Haptic is both the only output and the only vibration action, so this array and
                // actionsVibration each hold that single entry.
                SteamVR_Input.actionsOut = new ISteamVR_Action_Out[] { default_Haptic,  };
                SteamVR_Input.actionsVibration = new SteamVR_Action_Vibration[] { default_Haptic,  };
                // Only default_Pose is listed here; the two skeleton actions go to actionsSkeleton
                // instead.
                SteamVR_Input.actionsPose = new SteamVR_Action_Pose[] { default_Pose,  };
                // The 18 boolean actions, in the same relative order as in actions.
                SteamVR_Input.actionsBoolean = new SteamVR_Action_Boolean[] { default_HeadsetOnHead, default_ToggleHintAction, default_ScreenFartherAction, default_ScreenNearerAction, default_ScreenBiggerAction, default_ScreenSmallerAction, default_ScreenHigherAction, default_ScreenLowerAction, default_RecenterAction, default_HideFloorAction, default_GrabPinch, default_GrabGrip, default_ToggleSharpeningAction, default_ResetAllAction, default_CurveScreenAction, default_FlattenScreenAction, default_PauseAction, default_SkipAction,  };
                // No single, Vector2 or Vector3 actions exist in this set, so these three arrays
                // are created with zero elements rather than left null; a loop over any of them
                // runs no iterations.
                SteamVR_Input.actionsSingle = new SteamVR_Action_Single[] {  };
                SteamVR_Input.actionsVector2 = new SteamVR_Action_Vector2[] {  };
                SteamVR_Input.actionsVector3 = new SteamVR_Action_Vector3[] {  };
                // Left hand first, then right.
                SteamVR_Input.actionsSkeleton = new SteamVR_Action_Skeleton[] { default_SkeletonLeftHand, default_SkeletonRightHand,  };
                // All inputs minus the pose and the two skeletons, which in this set leaves
                // exactly the 18 booleans, so its entries match actionsBoolean one for one but are
                // typed as input actions.
                SteamVR_Input.actionsNonPoseNonSkeletonIn = new ISteamVR_Action_In[] { default_HeadsetOnHead, default_ToggleHintAction, default_ScreenFartherAction, default_ScreenNearerAction, default_ScreenBiggerAction, default_ScreenSmallerAction, default_ScreenHigherAction, default_ScreenLowerAction, default_RecenterAction, default_HideFloorAction, default_GrabPinch, default_GrabGrip, default_ToggleSharpeningAction, default_ResetAllAction, default_CurveScreenAction, default_FlattenScreenAction, default_PauseAction, default_SkipAction,  };
            }

            
            /// <summary>
            /// Creates each action object from its action path and stores it in its backing field.
            /// The in or out segment of each path matches the list InitializeActionArrays later
            /// puts the action in, with Haptic the single out path.
            /// </summary>
            private static void PreInitActions()
            {
                // Paths follow /actions/<set>/<in or out>/<name>, where the name matches the field
                // suffix; for example p_default_GrabGrip is created from
                // /actions/default/in/GrabGrip.
                p_default_Pose = SteamVR_Action.Create<SteamVR_Action_Pose>("/actions/default/in/Pose");
                p_default_SkeletonLeftHand = SteamVR_Action.Create<SteamVR_Action_Skeleton>("/actions/default/in/SkeletonLeftHand");
                p_default_SkeletonRightHand = SteamVR_Action.Create<SteamVR_Action_Skeleton>("/actions/default/in/SkeletonRightHand");
                p_default_HeadsetOnHead = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/default/in/HeadsetOnHead");
                p_default_ToggleHintAction = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/default/in/ToggleHintAction");
                p_default_ScreenFartherAction = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/default/in/ScreenFartherAction");
                p_default_ScreenNearerAction = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/default/in/ScreenNearerAction");
                p_default_ScreenBiggerAction = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/default/in/ScreenBiggerAction");
                p_default_ScreenSmallerAction = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/default/in/ScreenSmallerAction");
                p_default_ScreenHigherAction = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/default/in/ScreenHigherAction");
                p_default_ScreenLowerAction = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/default/in/ScreenLowerAction");
                p_default_RecenterAction = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/default/in/RecenterAction");
                p_default_HideFloorAction = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/default/in/HideFloorAction");
                p_default_GrabPinch = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/default/in/GrabPinch");
                p_default_GrabGrip = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/default/in/GrabGrip");
                p_default_ToggleSharpeningAction = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/default/in/ToggleSharpeningAction");
                p_default_ResetAllAction = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/default/in/ResetAllAction");
                p_default_CurveScreenAction = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/default/in/CurveScreenAction");
                p_default_FlattenScreenAction = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/default/in/FlattenScreenAction");
                p_default_PauseAction = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/default/in/PauseAction");
                p_default_SkipAction = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/default/in/SkipAction");
                // Uses the out segment, in line with Haptic's place in actionsOut.
                p_default_Haptic = SteamVR_Action.Create<SteamVR_Action_Vibration>("/actions/default/out/Haptic");
            }

            /// <summary>
            /// Backing field for the single action set, assigned in StartPreInitActionSets and read
            /// through _default.
            /// </summary>
            private static SteamVR_Input_ActionSet_default p__default;

            
            public static SteamVR_Input_ActionSet_default _default
            {
                // Same pattern as the action properties: GetCopy on the backing field, so it
                // depends on StartPreInitActionSets having run.
                get { return p__default.GetCopy<SteamVR_Input_ActionSet_default>(); }
            }
            
            /// <summary>
            /// The assignment to p__default has to come first, because the array built next reads
            /// _default, which calls GetCopy on that field.
            /// </summary>
            private static void StartPreInitActionSets()
            {
                // The set path /actions/default is the prefix shared by every action path created
                // in PreInitActions.
                p__default = SteamVR_ActionSet.Create<SteamVR_Input_ActionSet_default>("/actions/default");
                // This set is the only one, so actionSets ends up with exactly one entry.
                SteamVR_Input.actionSets = new SteamVR_ActionSet[] {
                        _default,
                };
            }


            /// <summary>
            /// Public entry point for setting up this set and its actions. The six calls run in a
            /// fixed order because each later step reads data that an earlier step stored.
            /// </summary>
            public static void PreInitialize()
            {
                // Sets come first, so SteamVR_Input.actionSets is assigned before the set
                // dictionaries are built on the next line.
                StartPreInitActionSets();
                // Called once actionSets holds the set and before any action object exists.
                SteamVR_Input.PreinitializeActionSetDictionaries();
                // Fills the backing fields; InitializeActionArrays reads them through the default_
                // properties, so this call must come before it.
                PreInitActions();
                // Stores the typed arrays in SteamVR_Input, after every backing field has been
                // assigned.
                InitializeActionArrays();
                // Called only after all the action arrays are in place.
                SteamVR_Input.PreinitializeActionDictionaries();
                // Last step, after both the set data and the action data have been stored in
                // SteamVR_Input.
                SteamVR_Input.PreinitializeFinishActionSets();
            }
        }
}
