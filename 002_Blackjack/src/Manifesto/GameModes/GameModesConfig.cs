/*
 * Models a configurable tree of game modes: typed global parameters, per-mode parameter overrides,
 * unlock conditions that compare them, and parent-to-child connections stored by id.
 * GameModesConfig owns the list. AddGameMode assigns ids, Init links Parent references down from
 * root modes, and SetParameterValue stores a runtime value and then re-evaluates every mode's lock
 * state. Parameter values are kept as strings and converted according to the declared ValueType
 * when they are read. Conditions compare a global parameter's runtime value against a mode's
 * stored string for another parameter.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using System;

namespace Manifesto.GameModes
{
    [System.Serializable]
    public class Parameter
    {
        public enum ValueType
        {
            StringType,
            IntType,
            FloatType,
            BoolType,
            IntVector,
        }

        [SerializeField]
        private string name;
        [SerializeField]
        private string defaultValue;
        [SerializeField]
        private ValueType type;

        public string Name { get { return name; } set { name = value; } }
        public string DefaultValue { get { return defaultValue; } set { defaultValue = value; } }
        /// <summary>
        /// Set only through SetRuntimeValue and not serialized; unlock checks read it as the
        /// left-hand value.
        /// </summary>
        public object RuntimeValue { get; private set; }
        public ValueType ParamType { get { return type; } set { type = value; } }

        public object FetchValue()
        {
            return ConvertStringParameter(defaultValue);
        }

        public object FetchValue(ParameterValue value)
        {
            string stringValue = value.Value;

            return ConvertStringParameter(stringValue);
        }

        public void SetRuntimeValue(object value)
        {
            RuntimeValue = value;
        }

        /// <summary>
        /// Converts according to the declared type. For example, IntType "5" becomes int 5,
        /// BoolType "true" becomes true, and IntVector "[1,2,3]" is read as a JSON int array.
        /// Conversion errors from Convert or Json.NET are not caught.
        /// </summary>
        private object ConvertStringParameter(string stringValue)
        {
            switch(type)
            {
                case ValueType.IntType:
                    {
                        return Convert.ToInt32(stringValue);
                    }
                case ValueType.FloatType:
                    {
                        return Convert.ToSingle(stringValue);
                    }
                case ValueType.BoolType:
                    {
                        return Convert.ToBoolean(stringValue);
                    }
                case ValueType.IntVector:
                    {
                        return JsonConvert.DeserializeObject<int[]>(stringValue);
                    }
                default:
                    {
                        // StringType returns the text unchanged.
                        return stringValue;
                    }
            }
        }
    }

    public class ParameterSelectorAttribute : UnityEngine.PropertyAttribute
    {
        /// <summary>
        /// Matches any boxed int.
        /// </summary>
        public override bool Match(object obj)
        {
            return obj is int;
        }
    }

    [Serializable]
    public class ParameterValue
    {
        /// <summary>
        /// Used as an index into the global parameter list, as GetParamValue and Verify read it.
        /// </summary>
        [SerializeField, ParameterSelector]
        private int paramID;

        [SerializeField]
        private string value;

        public int ParamID { get { return paramID; } set { paramID = value; } }
        public string Value { get { return this.value; } set { this.value = value; } }
    }

    public class GameModeSelectorAttribute : UnityEngine.PropertyAttribute
    {
        public override bool Match(object obj)
        {
            return obj is int;
        }
    }

    [System.Serializable]
    public class GameModeConnection
    {
        /// <summary>
        /// FormerlySerializedAs keeps values saved under the older field names.
        /// </summary>
        [SerializeField, UnityEngine.Serialization.FormerlySerializedAs("gameModeFrom"), UnityEngine.HideInInspector]
        private int from;

        [SerializeField, UnityEngine.Serialization.FormerlySerializedAs("gameModeTo"), GameModeSelector]
        private int to;

        public int GameModeFrom { get { return from; } set { from = value; } }
        public int GameModeTo { get { return to; } set { to = value; } }
    }

    [Serializable]
    public class GameMode
    {
        [SerializeField]
        private string name;
        [SerializeField]
        private int id;
        [SerializeField]
        private string displayName;
        [SerializeField, HideInInspector]
        private Vector2 position;
        [SerializeField]
        private Sprite image;
        [SerializeField]
        private string description;
        [SerializeField]
        private List<ParameterValue> parameters;
        [SerializeField]
        private List<UnlockCondition> unlockConditions;
        [SerializeField]
        private List<GameModeConnection> connections;

        /* Fields that are not serialized */
        public bool Locked { get; private set; }
        public GameMode Parent { get; set; }

        public string Name { get { return name; } set { name = value; } }
        public string DisplayName { get { return displayName; } set { displayName = value; } }
        public Sprite Image { get { return image; } set { image = value; } }
        public string Description { get { return description; } set { description = value; } }
        public List<ParameterValue> Parameters { get { return parameters; } set { parameters = value; } }
        public List<UnlockCondition> UnlockConditions { get { return unlockConditions; } set { unlockConditions = value; } }
        public Vector2 Position { get { return position; } set { position = value; } }
        public int Id { get { return id; } set { id = value; } }
        /// <summary>
        /// Creates the list lazily, so callers never see null here.
        /// </summary>
        public List<GameModeConnection> Connections { get { if(connections == null) { connections = new List<GameModeConnection>(); } return connections; } set { connections = value; } }
        /// <summary>
        /// Takes the third dot-separated part of the display name. For example, "a.b.c" gives "c".
        /// A name with fewer than two dots throws.
        /// </summary>
        public string NameKey { get { return DisplayName.Split('.')[2]; } }

        /// <summary>
        /// A mode that has any outgoing connections is treated as a category.
        /// </summary>
        public bool IsCategory()
        {
            return Connections.Count > 0;
        }

        public bool IsChildOf(GameMode parentMode)
        {
            return Parent == parentMode;
        }

        /// <summary>
        /// Walks up the Parent chain, so this is only meaningful after Init has set the Parent
        /// links.
        /// </summary>
        public bool IsIndirectChildOf(GameMode parentMode)
        {
            if(IsChildOf(parentMode)) { return true; }

            if(Parent != null) { return Parent.IsIndirectChildOf(parentMode); }

            return false;
        }
        
        /// <summary>
        /// The mode's own overrides win, looked up by using ParamID as an index into the
        /// definitions. If there is none, the default of the first definition with that name is
        /// used, and null is returned when no definition matches.
        /// </summary>
        public object GetParamValue(List<Parameter> paramDefinitions, string parameterKey) {
			foreach(var param in parameters)
			{
				var definition = paramDefinitions[param.ParamID];
				
				if(definition.Name == parameterKey) {
					
					return definition.FetchValue(param);
				}
			}
			
			foreach(var param in paramDefinitions)
			{
				if(param.Name == parameterKey) return param.FetchValue();
			}
			
			return null;
		}
		
		/// <summary>
		/// Only changes an override the mode already has; a key the mode does not override is left
		/// untouched.
		/// </summary>
		public void SetParamValue(string value, List<Parameter> paramDefinitions, string parameterKey) {
			foreach(var param in parameters)
			{
				var definition = paramDefinitions[param.ParamID];
				
				if(definition.Name == parameterKey) {
					param.Value = value;
					return;
				}
			}
		}
		
		/// <summary>
		/// The connection stores only ids. Parent is set later by InitChildren, not here.
		/// </summary>
		public void AddConnection(GameMode childMode)
		{			
			if(!CanAddChild(childMode)) return;
			
			GameModeConnection conn = new GameModeConnection();
			conn.GameModeFrom = this.Id;
			conn.GameModeTo = childMode.Id;
			
			Connections.Add(conn);		
		}
		
		public void SetLocked(bool locked)
		{
			Locked = locked;
		}
		
		/// <summary>
		/// Compares id, name, display name and description; GetHashCode mixes the same four fields,
		/// so equal modes hash equally.
		/// </summary>
		public override bool Equals(object obj)
		{
			GameMode m = obj as GameMode;
			
			if(m == null) return false;
			
			return m.id == id && m.name == name && m.DisplayName == displayName && m.description == description;
		}
		
		public override int GetHashCode()
		{
			int hash = 11;
			hash = hash * 7 + id.GetHashCode();
			hash = hash * 7 + name.GetHashCode();
			hash = hash * 7 + displayName.GetHashCode();
			hash = hash * 7 + description.GetHashCode();
			return hash;
		}
		
		private bool CanAddChild(GameMode childMode)
		{
			// Rejects a child that is this mode's ancestor (which would make a cycle), a child
			// that already has a parent, and a child that is already connected.
			return !IsIndirectChildOf(childMode) && childMode.Parent == null && Connections.TrueForAll(x => x.GameModeTo != childMode.id);
		}
    }

    [Serializable]
    public class UnlockCondition
    {
        public enum ConditionMode
        {
            Equals,
            NotEquals,
            GreaterThan,
            GreaterThanOrEqual,
            LessThan,
            LessThanOrEqual,
        }

        [SerializeField, ParameterSelector]
        private int leftParameterID;
        [SerializeField]
        private ConditionMode mode;
        [SerializeField, ParameterSelector]
        private int rightParameterID;

        public int LeftParameterID { get { return leftParameterID; } set { leftParameterID = value; } }
        public ConditionMode Mode { get { return mode; } set { mode = value; } }
        public int RightParameterID { get { return rightParameterID; } set { rightParameterID = value; } }

        /// <summary>
        /// The left value is the global parameter's runtime value; the right value is this mode's
        /// stored string for rightParameterID. The global parameter's type decides how the two are
        /// compared. For example, a runtime int 5 against "3" with GreaterThan returns true.
        /// </summary>
        public bool Verify(List<Parameter> globalParams, GameMode gameMode)
        {
            Parameter globalParam = globalParams[leftParameterID];
            // Find returns null if the mode has no value for that parameter.
            ParameterValue localParam = gameMode.Parameters.Find(x => x.ParamID == rightParameterID);

            Parameter.ValueType paramType = globalParam.ParamType;

            object leftParamValue = globalParam.RuntimeValue;
            object rightParamValue = localParam.Value;

            switch(mode)
            {
                case ConditionMode.Equals:
                    {
                        return CheckEquals(paramType, leftParamValue, rightParamValue);
                    }
                case ConditionMode.NotEquals:
                    {
                        return CheckNotEquals(paramType, leftParamValue, rightParamValue);
                    }
                case ConditionMode.GreaterThan:
                    {
                        return CheckGreaterThan(paramType, leftParamValue, rightParamValue);
                    }
                case ConditionMode.GreaterThanOrEqual:
                    {
                        // For non-int types CheckGreaterThan is always false, so this reduces to
                        // equality.
                        return CheckGreaterThan(paramType, leftParamValue, rightParamValue) || 
                            CheckEquals(paramType, leftParamValue, rightParamValue);
                    }
                case ConditionMode.LessThan:
                    {
                        return CheckLessThan(paramType, leftParamValue, rightParamValue);
                    }
                case ConditionMode.LessThanOrEqual:
                    {
                        return CheckLessThan(paramType, leftParamValue, rightParamValue) ||
                            CheckEquals(paramType, leftParamValue, rightParamValue);
                    }
                default:
                    return false;

            }

        }

        /// <summary>
        /// The right side is always the stored string, parsed to the left side's type. Other types
        /// fall back to object equality between the runtime object and the string.
        /// </summary>
        private bool CheckEquals(Parameter.ValueType paramType, object leftParamValue, object rightParamValue)
        {
            switch(paramType)
            {
                case Parameter.ValueType.IntType:
                    {
                        return (int)leftParamValue == int.Parse((string)rightParamValue);
                    }
                case Parameter.ValueType.FloatType:
                    {
                        return (float)leftParamValue == Convert.ToSingle((string)rightParamValue);
                    }
                case Parameter.ValueType.BoolType:
                    {
                        return (bool)leftParamValue == Convert.ToBoolean((string)rightParamValue);
                    }
                default:
                    return Equals(leftParamValue, rightParamValue);
            }
        }

        private bool CheckNotEquals(Parameter.ValueType paramType, object leftParamValue, object rightParamValue)
        {
            return !CheckEquals(paramType, leftParamValue, rightParamValue);
        }

        /// <summary>
        /// Ordering is defined only for ints; every other type compares as false.
        /// </summary>
        private bool CheckGreaterThan(Parameter.ValueType paramType, object leftParamValue, object rightParamValue)
        {
            switch(paramType)
            {
                case Parameter.ValueType.IntType:
                    {
                        return (int)leftParamValue > int.Parse((string)rightParamValue);
                    }
                default:
                    return false;
            }
            
        }

        /// <summary>
        /// Uses the same int-only rule as CheckGreaterThan.
        /// </summary>
        private bool CheckLessThan(Parameter.ValueType paramType, object leftParamValue, object rightParamValue)
        {
            switch(paramType)
            {
                case Parameter.ValueType.IntType:
                    {
                        return (int)leftParamValue < int.Parse((string)rightParamValue);
                    }
                default:
                    return false;
            }
        }
    }

    [CreateAssetMenu(fileName = "gameModes", menuName = "Game Modes Configuration", order = 350)]
    public class GameModesConfig : ScriptableObject
    {
        [SerializeField, HideInInspector]
        private Vector3 rootPosition;
        [SerializeField]
        private List<Parameter> gameModeParameters;
        [SerializeField]
        private List<GameMode> gameModes;

        /// <summary>
        /// Cached highest id. It is computed from the list on first use and then incremented for
        /// each added mode.
        /// </summary>
        private int? lastID;
        private bool initialized = false;

        public List<Parameter> GameModeParameters { get { return gameModeParameters; } set { gameModeParameters = value; } }
        public List<GameMode> GameModes { get { return gameModes; } }

        public void AddGameMode(GameMode gameMode, Vector2 position)
        {
            gameMode.Position = position;

            if(lastID == null)
            {
                RetrieveLastID();
            }

            // For example, with existing ids 2 and 5, the new mode gets 6 and the cache becomes 6.
            gameMode.Id = lastID.Value + 1;
            lastID++;

            this.GameModes.Add(gameMode);
        }

        public void RemoveGameMode(GameMode gameMode)
        {
            // Drops every connection that points at the removed id before removing the mode.
            foreach(var mode in this.GameModes) {
                mode.Connections.RemoveAll(x => x.GameModeTo == gameMode.Id);
            }
            
            this.GameModes.Remove(gameMode);
        }

        /// <summary>
        /// Roots are the modes that are not the target of any connection.
        /// </summary>
        public List<GameMode> GetRootGameModes()
        {
            var modes = new List<GameMode>(this.GameModes);

            foreach (var mode in this.GameModes)
            {
                foreach(var conn in mode.Connections) {
                    var toBeRemoved = modes.Find(x => x.Id == conn.GameModeTo);
                    if (toBeRemoved != null)
                    {
                        modes.Remove(toBeRemoved);
                    }
                }
            }

            return modes;
        }

        /// <summary>
        /// Sets Parent on every mode reachable from a root by following connections depth-first.
        /// </summary>
        public void Init()
        {
            var rootModes = GetRootGameModes();

            foreach (var mode in rootModes)
            {
                InitChildren(mode);
            }

            initialized = true;
        }

        private void InitChildren(GameMode mode)
        {
            foreach(var conn in mode.Connections)
            {
                // Children are found by id among all modes.
                var childMode = gameModes.Find(x => x.Id == conn.GameModeTo);
                childMode.Parent = mode;

                this.InitChildren(childMode);
            }
        }

        /// <summary>
        /// Uses the first parameter with that name, then recomputes lock state for all modes.
        /// </summary>
        public void SetParameterValue(string key, object value) {

            var param = gameModeParameters.Find(x => x.Name == key);

            param.SetRuntimeValue(value);

            UpdateLockStatus();
        }

        /// <summary>
        /// A mode is unlocked only if every condition passes; a mode with no conditions is
        /// unlocked.
        /// </summary>
        public bool IsGameModeUnlocked(GameMode mode)
        {
            bool unlocked = true;
            var conditions = mode.UnlockConditions;

            foreach(var condition in conditions)
            {
                if(!condition.Verify(this.gameModeParameters, mode))
                {
                    unlocked = false;
                    break;
                }
            }

            return unlocked;
        }

        public void UpdateLockStatus()
        {
            foreach(GameMode gm in gameModes)
            {
                bool unlocked = IsGameModeUnlocked(gm);
                // Reports each mode's state to OneSignal under a tag built from NameKey. For
                // example, "c" gives "room_c_status" set to "unlocked" or "locked".
                string tagAttribute = string.Format("room_{0}_status", gm.NameKey);
                OneSignal.SendTag(tagAttribute, unlocked ? "unlocked" : "locked");
                gm.SetLocked(!unlocked);
            }
        }

        /// <summary>
        /// Scans from the last mode down to index 1 and returns the first one whose conditions all
        /// pass. A mode with no conditions is never returned by this loop, and null means none
        /// qualified.
        /// </summary>
        public GameMode GetHighestUnlockedCasino()
        {
            for (int i = gameModes.Count - 1; i > 0; i--)
            {
                GameMode mode = gameModes[i];
                List<UnlockCondition> unlockConditions = mode.UnlockConditions;
                for (int j = 0; j < unlockConditions.Count; j++)
                {
                    UnlockCondition u = unlockConditions[j];
                    if (!u.Verify(gameModeParameters, mode))
                    {
                        break;
                    }
                    // Reaching the last condition without a failure means all of them passed.
                    if (j == unlockConditions.Count - 1)
                    {
                        return mode;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Starts at 0, so the first mode added to an empty list gets id 1.
        /// </summary>
        private void RetrieveLastID()
        {
            int id = 0;

            foreach(var mode in this.GameModes) {
                if(mode.Id > id) {
                    id = mode.Id;
                }
            }
            
            lastID = id;
        }
    }

}
