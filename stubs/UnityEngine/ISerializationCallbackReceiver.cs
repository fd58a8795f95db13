// Stand-in of the Unity engine: ISerializationCallbackReceiver, called around the copies Instantiate and Resources make.
namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
