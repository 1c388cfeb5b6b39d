// Stand-in for the UnityEngine.Networking namespace, which the config readers import without using.
namespace UnityEngine.Networking { }
