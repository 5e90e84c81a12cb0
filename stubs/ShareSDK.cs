// Stand-in for the ShareSDK social sharing plug-in (namespace cn.sharesdk.unity3d): nothing leaves
// the machine. ShowShareContentEditor answers through shareHandler with the content it was given,
// or with a failure when the image to share is not there.
using System.Collections;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum ResponseState
    {
        Success, Fail, Cancel
    }

    public enum PlatformType
    {
        Facebook
    }

    public delegate void ResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result);

    public class ShareContent
    {
        internal readonly Hashtable fields = new Hashtable();

        public void SetText(string text) => fields["text"] = text;
        public void SetTitle(string title) => fields["title"] = title;
        public void SetAddress(string address) => fields["url"] = address;
        public void SetImagePath(string path) => fields["imagePath"] = path;
        public void SetShareType(int type) => fields["shareType"] = type;
    }

    public class ShareSDK : MonoBehaviour
    {
        public ResultHandler shareHandler;
        public ResultHandler authHandler;
        int requests;

        /// <summary>
        /// Answers synchronously, calling shareHandler before reqID is returned and showing no
        /// editor; the real plug-in opens a share editor and reports later, once the user acts.
        /// </summary>
        public int ShowShareContentEditor(PlatformType platform, ShareContent content)
        {
            int reqID = ++requests;
            if (content.fields["imagePath"] is string image && !File.Exists(image))
            {
                shareHandler(reqID, ResponseState.Fail, platform, new Hashtable { ["msg"] = "no image at " + image });
            }
            else
            {
                shareHandler(reqID, ResponseState.Success, platform, (Hashtable)content.fields.Clone());
            }
            return reqID;
        }
    }

    public static class MiniJSON
    {
        public static string jsonEncode(object json)
        {
            return JsonSerializer.Serialize(json, new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }
    }
}
