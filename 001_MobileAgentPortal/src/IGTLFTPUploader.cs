/*
 * Contract for uploading one named file to a directory, or all of an item's files, each returning
 * success.
 */
namespace MobileAgentPortal
{
    public interface IGTLFTPUploader
    {
        bool UploadToFTPServer(FTPItem ftpItem, string fileName, string dir, string agentCode);
        bool UploadFiles(FTPItem ftpItem, string agentCode);
    }
}
