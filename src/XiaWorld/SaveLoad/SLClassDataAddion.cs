using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace XiaWorld.SaveLoad
{
    /// <summary>
    /// A class saved as JSON ([JsonObject(OptIn)] + [JsonProperty]) plus a data record T of its
    /// own making: serializing the object writes GetSaveData() as its extra property "SLData",
    /// deserializing it calls LoadSaveData(record) once every JSON property is set. No one calls
    /// GetSaveData / LoadSaveData by hand for a save: the JSON (de)serializer does.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public abstract class SLClassDataAddion<T> where T : class
    {
        [JsonProperty]
        private T SLData;

        public abstract T GetSaveData();

        public abstract void LoadSaveData(T data);

        [OnSerializing]
        private void OnSLSerializing(StreamingContext context)
        {
            SLData = GetSaveData();
        }

        [OnSerialized]
        private void OnSLSerialized(StreamingContext context)
        {
            SLData = null;
        }

        [OnDeserialized]
        private void OnSLDeserialized(StreamingContext context)
        {
            if (SLData != null)
            {
                LoadSaveData(SLData);
                SLData = null;
            }
        }
    }
}
