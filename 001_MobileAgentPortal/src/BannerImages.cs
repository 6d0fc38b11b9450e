/*
 * Plain data holder for one banner image: the raw bytes in file_image, with its image_type,
 * file_name, image_link and agent_prefix.
 */
using SQLite;

using Newtonsoft.Json;

namespace MobileAgentPortal
{
    public class BannerImages
    {
        public int id {get; set;}
        
        public string image_type {get; set;}
        
        public string file_name {get; set;}

      
        public byte[] file_image {get; set;}
        
        public string image_link {get; set;}
       
        public string agent_prefix {get; set;}
        
    }
}
