using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp.Portable;
using System.Xml.Serialization;
using Shim;


namespace MobileAgentPortal
{
    /// <summary>
    /// A plain pair of pixel dimensions with public fields.
    /// </summary>
    public class ScreenDimension
    {
        public int Height;
        public int Width;
    }
}
