// Stand-in for UnityEngine.Animator and Animation: they keep the state they are told; no clip is sampled.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly HashSet<int> triggers = new HashSet<int>();
        private readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        private string stateName;

        // A name's id: the CRC-32 of its UTF-8 bytes.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1u) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return (int)~crc;
        }

        // With no controller asset there are no transitions: a state changes only through Play.
        public void Play(string stateName) => this.stateName = stateName;

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) => triggers.Add(id);

        public void SetBool(int id, bool value) => bools[id] = value;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(stateName);
    }

    public struct AnimatorStateInfo
    {
        private readonly string stateName;

        internal AnimatorStateInfo(string stateName) { this.stateName = stateName; }

        public bool IsName(string name) => stateName != null && stateName == name;
    }

    public class Animation : Behaviour
    {
        // Blank art: there is no default clip, so nothing starts playing.
        public bool Play() => false;
    }
}
