// Stand-in for the SteamVR Unity plugin (Valve.VR), the host that loads 002_ValveVR's generated
// SteamVR_Input_ActionSet_default.cs. Not Valve's code: only the members that file calls, written from
// its calls. Actions and action sets hold their path; the three Preinitialize calls build the lookups by path.
using System.Collections.Generic;
using System.Linq;

namespace Valve.VR
{
    /// <summary>
    /// Declares no members, unlike the plugin's input interface, so nothing can read input through
    /// it here.
    /// </summary>
    public interface ISteamVR_Action_In { }

    public interface ISteamVR_Action_Out { }

    /// <summary>
    /// The plugin's actions read their state from the SteamVR runtime; an action here holds only
    /// its path, which Create sets, and nothing binds it to input.
    /// </summary>
    public abstract class SteamVR_Action
    {
        public string fullPath { get; protected set; }

        public static T Create<T>(string newPath) where T : SteamVR_Action, new()
        {
            return new T { fullPath = newPath };
        }

        public T GetCopy<T>() where T : SteamVR_Action
        {
            return (T)MemberwiseClone();
        }

        public override string ToString()
        {
            return fullPath;
        }
    }

    public class SteamVR_Action_Pose : SteamVR_Action, ISteamVR_Action_In { }

    public class SteamVR_Action_Skeleton : SteamVR_Action_Pose { }

    public class SteamVR_Action_Boolean : SteamVR_Action, ISteamVR_Action_In { }

    public class SteamVR_Action_Single : SteamVR_Action, ISteamVR_Action_In { }

    public class SteamVR_Action_Vector2 : SteamVR_Action, ISteamVR_Action_In { }

    public class SteamVR_Action_Vector3 : SteamVR_Action, ISteamVR_Action_In { }

    public class SteamVR_Action_Vibration : SteamVR_Action, ISteamVR_Action_Out { }

    public class SteamVR_ActionSet
    {
        public string fullPath { get; private set; }

        // Copies share the one list, as the plugin's copies share their source set.
        internal List<SteamVR_Action> actionList = new List<SteamVR_Action>();

        public SteamVR_Action[] allActions
        {
            get { return actionList.ToArray(); }
        }

        public static T Create<T>(string newSetPath) where T : SteamVR_ActionSet, new()
        {
            return new T { fullPath = newSetPath };
        }

        public T GetCopy<T>() where T : SteamVR_ActionSet
        {
            return (T)MemberwiseClone();
        }
    }

    public static class SteamVR_Input
    {
        public static SteamVR_ActionSet[] actionSets;
        public static SteamVR_Action[] actions;
        public static ISteamVR_Action_In[] actionsIn;
        public static ISteamVR_Action_Out[] actionsOut;
        public static SteamVR_Action_Vibration[] actionsVibration;
        public static SteamVR_Action_Pose[] actionsPose;
        public static SteamVR_Action_Boolean[] actionsBoolean;
        public static SteamVR_Action_Single[] actionsSingle;
        public static SteamVR_Action_Vector2[] actionsVector2;
        public static SteamVR_Action_Vector3[] actionsVector3;
        public static SteamVR_Action_Skeleton[] actionsSkeleton;
        public static ISteamVR_Action_In[] actionsNonPoseNonSkeletonIn;

        public static Dictionary<string, SteamVR_ActionSet> actionSetsByPath = new Dictionary<string, SteamVR_ActionSet>();
        public static Dictionary<string, SteamVR_Action> actionsByPath = new Dictionary<string, SteamVR_Action>();

        public static void PreinitializeActionSetDictionaries()
        {
            actionSetsByPath = actionSets.ToDictionary(set => set.fullPath);
        }

        public static void PreinitializeActionDictionaries()
        {
            actionsByPath = actions.ToDictionary(action => action.fullPath);
        }

        public static void PreinitializeFinishActionSets()
        {
            foreach (SteamVR_ActionSet set in actionSets)
            {
                set.actionList.Clear();
                set.actionList.AddRange(actions.Where(action => action.fullPath.StartsWith(set.fullPath + "/")));
            }
        }
    }
}
