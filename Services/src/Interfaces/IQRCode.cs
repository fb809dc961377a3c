/*
 * Declares QR operations: decoding image bytes, and producing a QR result string for a contact
 * card, a file URL or plain text.
 */
using Models.ViewModels;

namespace Services.Interfaces
{
    public interface IQRCode
    {
        string AnalyseQrImage(byte[] fileBytes);
        string GenerateQrCodeForCard(string lname, string fname, string tel, string org, string position, string email);
        string GenerateDownloadQrCodeForFile(string fileUrl);
        string GenerateQrCodeForString(string content);
    }
}
