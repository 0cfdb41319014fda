/*
 * Packs a view model, a database model and a content string into one JsonModel and turns it into a
 * JSON string with Newtonsoft.Json, or reads such a string back. Because both model slots are
 * typed object, deserializing restores them as JSON tokens or primitive values rather than their
 * original classes.
 */
using Newtonsoft.Json;

namespace Engine
{
    public static class JsonUtil
    {
        private static JsonModel CompileModel(object viewModel, object dbModel, string content)
        {
            return new JsonModel()
            {
                ViewModel = viewModel,
                DBModel = dbModel,
                Content = content
            };
        }

        public static string SerializeJsonString(object viewModel, object dbModel, string content)
        {
            JsonModel model = CompileModel(viewModel, dbModel, content);

            return JsonConvert.SerializeObject(model);
        }

        public static JsonModel DeserializeJsonString(string jsonStr)
        {
            return JsonConvert.DeserializeObject<JsonModel>(jsonStr);
        }
    }

    public class JsonModel
    {
        /// <summary>
        /// Declared as object, so the stored value can be of any serializable type.
        /// </summary>
        public object ViewModel { get; set; }

        public object DBModel { get; set; }

        public string Content { get; set; }
    }
}
