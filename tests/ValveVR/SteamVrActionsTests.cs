/*
 * Checks that `SteamVR_Actions.PreInitialize` registers the default action set: its actions must
 * be reachable by path and sorted into the typed arrays of `SteamVR_Input`. The generated getters
 * must return a new object on each access.
 */
using System.Linq;
using Valve.VR;
using Xunit;

namespace Tests.ValveVR
{
    public class SteamVrActionsTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so `PreInitialize` runs before every test.
        /// The counts below must hold however many times it has already run in the process.
        /// </summary>
        public SteamVrActionsTests()
        {
            SteamVR_Actions.PreInitialize();
        }

        [Fact]
        public void PreInitialize_MakesTheDefaultSetsActionsReachableByTheirPaths()
        {
            SteamVR_ActionSet set = SteamVR_Input.actionSetsByPath["/actions/default"];

            Assert.Equal(22, set.allActions.Length);
            Assert.IsType<SteamVR_Action_Boolean>(SteamVR_Input.actionsByPath["/actions/default/in/GrabPinch"]);
            Assert.IsType<SteamVR_Action_Vibration>(SteamVR_Input.actionsByPath["/actions/default/out/Haptic"]);
            Assert.Contains(set.allActions, action => action.fullPath == "/actions/default/in/SkeletonRightHand");
            Assert.Equal("/actions/default/in/Pose", SteamVR_Actions._default.Pose.fullPath);
        }

        [Fact]
        public void PreInitialize_PutsEachActionInTheArraysOfItsKind()
        {
            // All 22 actions split into 21 inputs and 1 output. The 21 inputs are 18 booleans, 1
            // pose and 2 skeletons, and the 18 booleans are also all of the non-pose, non-skeleton
            // inputs.
            Assert.Equal(22, SteamVR_Input.actions.Length);
            Assert.Equal(21, SteamVR_Input.actionsIn.Length);
            Assert.Equal(18, SteamVR_Input.actionsBoolean.Length);
            Assert.Equal(18, SteamVR_Input.actionsNonPoseNonSkeletonIn.Length);
            Assert.Equal("/actions/default/in/Pose", Assert.Single(SteamVR_Input.actionsPose).fullPath);
            Assert.Equal(new[] { "/actions/default/in/SkeletonLeftHand", "/actions/default/in/SkeletonRightHand" },
                SteamVR_Input.actionsSkeleton.Select(action => action.fullPath));
            Assert.Equal("/actions/default/out/Haptic", Assert.Single(SteamVR_Input.actionsVibration).fullPath);
            Assert.Equal("/actions/default/out/Haptic", ((SteamVR_Action)Assert.Single(SteamVR_Input.actionsOut)).fullPath);
            Assert.Empty(SteamVR_Input.actionsSingle);
            Assert.Empty(SteamVR_Input.actionsVector2);
            Assert.Empty(SteamVR_Input.actionsVector3);
        }

        [Fact]
        public void Getters_ReturnACopyNotTheStoredInstance()
        {
            // Each read of the getter gives a different instance with the same path, so reference
            // comparison of actions cannot be used to tell them apart.
            SteamVR_Action_Boolean first = SteamVR_Actions.default_GrabPinch;
            SteamVR_Action_Boolean second = SteamVR_Actions.default_GrabPinch;

            Assert.NotSame(first, second);
            Assert.Equal(first.fullPath, second.fullPath);
            Assert.NotSame(SteamVR_Actions._default, SteamVR_Actions._default);
        }
    }
}
