/*
 * Reads and writes client settings in Unity PlayerPrefs. Instance members handle keys shared by
 * all roles: view angle, the role limit and, for each chat channel type, whether it is shown and
 * auto-played. The static MainRole methods put the main role id in front of each key, so every
 * role keeps its own values. That id is static and set by the most recent constructor, so an
 * Option must be created for the role before the static methods are used.
 */
using System.Collections.Generic;
using UnityEngine;
using Lannono.Proto.CS;

namespace Lannono.Logic.Option
{
    public class Option
    {
        public List<int> ShowChannel
        {
            get { return _showChannel; }
        }
        public int ViewAngle { get; set; }
        public List<int> AutoPlayChannel
        {
            get { return _autoPlayChannel; }
        }

        public int MaxRole { get; set; }

        List<int> _showChannel = new List<int>();
        List<int> _autoPlayChannel = new List<int>();
        /// <summary>
        /// Stays 0 until a constructor runs, and per-role keys then start with "0".
        /// </summary>
        static ulong _mainRoleID;
        public Option(ulong mainRoleID)
        {
            _mainRoleID = mainRoleID;
            ViewAngle = PlayerPrefs.GetInt("ViewAngle", 0);
            MaxRole = PlayerPrefs.GetInt("MaxNumber", 10);
            // Channel types 1 to 11 are read under the type's enum name and under that name
            // prefixed with AutoPlayChannel. A missing key counts as 1, so every channel is shown
            // and auto-played by default.
            for (int i = 1; i <= 11; i++)
            {
                if (PlayerPrefs.GetInt(((ChannelType)i).ToString(), 1) == 1)
                {
                    _showChannel.Add(i);
                }
                if (PlayerPrefs.GetInt("AutoPlayChannel" + ((ChannelType)i).ToString(), 1) == 1)
                {
                    _autoPlayChannel.Add(i);
                }
            }
        }

        public void SetToggleOption(string name, bool isOn)
        {
            int val = 0;
            if (isOn)
            {
                val = 1;
            }
            else
            {
                val = 0;
            }
            PlayerPrefs.SetInt(name, val);
        }

        public void SetValue(string name, int val)
        {
            PlayerPrefs.SetInt(name, val);
        }

        public int GetValue(string name)
        {
            // A missing key reads as 0.
            return PlayerPrefs.GetInt(name);
        }

        public void SetFloat(string name, float val)
        {
            PlayerPrefs.SetFloat(name, val);
        }

        public float GetFloat(string name)
        {
            return PlayerPrefs.GetFloat(name, 0f);
        }

        public void AddChannelType(bool isAdd, int type)
        {
            if (isAdd)
            {
                _showChannel.Add(type);
                // The in-memory list and the stored flag change together, so the next constructor
                // rebuilds the same list.
                PlayerPrefs.SetInt(((ChannelType)type).ToString(), 1);
            }
            else
            {
                _showChannel.Remove(type);
                PlayerPrefs.SetInt(((ChannelType)type).ToString(), 0);
            }
        }

        public void AddAutoPlayChannel(bool isAdd, int type)
        {
            if (isAdd)
            {
                _autoPlayChannel.Add(type);
                PlayerPrefs.SetInt("AutoPlayChannel" + ((ChannelType)type).ToString(), 1);
            }
            else
            {
                _autoPlayChannel.Remove(type);
                PlayerPrefs.SetInt("AutoPlayChannel" + ((ChannelType)type).ToString(), 0);
            }
        }

        public bool LoadOption(string name)
        {
            // Only a stored 1 counts as on; a missing key reads as 0 and returns false.
            if (PlayerPrefs.GetInt(name) == 1)
            {
                return true;
            }
            return false;
        }

        public static void MainRoleSaveInt(string key, int val)
        {
            // The key is the role id in decimal followed by the name, so role 1001 with "UseHP"
            // gives "1001UseHP".
            PlayerPrefs.SetInt(_mainRoleID + key, val);
        }

        public static void MainRoleSaveFloat(string key, float val)
        {
            PlayerPrefs.SetFloat(_mainRoleID + key, val);
        }

        public static void MainRoleSaveString(string key, string val)
        {
            PlayerPrefs.SetString(_mainRoleID + key, val);
        }

        public static int MainRoleGetInt(string key, int defaultVal = 0)
        {
            return PlayerPrefs.GetInt(_mainRoleID + key, defaultVal);
        }

        public static float MainRoleGetFloat(string key, float defaultVal = 0)
        {
            return PlayerPrefs.GetFloat(_mainRoleID + key, defaultVal);
        }

        public static string MainRoleGetString(string key, string defaultVal = "0")
        {
            return PlayerPrefs.GetString(_mainRoleID + key, defaultVal);
        }
    }
}
