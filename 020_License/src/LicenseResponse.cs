using System;
using System.IO;
using System.Net.Http;
using System.Xml;
using System.Xml.Serialization;
using SpinFire.IO.Data.License;

public class LicenseResponse
{
    public LicenseMessageData Message { get; set; }

    public bool ProxyAccessPending { get; set; }

    public LicenseResponse()
    {
        Message = new LicenseMessageData();
        ProxyAccessPending = false;
    }

    /// <summary>
    /// Never throws. Every failure is reported through Message.Success and UserMessage.
    /// </summary>
    public LicenseResponse(HttpResponseMessage response) : this()
    {
        if (response == null)
            return;

        try
        {
            if (response.IsSuccessStatusCode)
            {
                // Blocks on the async read with .Result, so the calling thread waits for the body.
                using (Stream stream = response.Content.ReadAsStreamAsync().Result)
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(LicenseMessageData));
                    // DTDs and external entities are disabled while parsing the server reply.
                    XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                    using (XmlReader reader = XmlReader.Create(stream, settings))
                    {
                        Message = (LicenseMessageData)serializer.Deserialize(reader);
                    }
                }
            }
            else if (response.StatusCode == System.Net.HttpStatusCode.ProxyAuthenticationRequired)
            {
                Message.Success = false;
                ProxyAccessPending = true;
            }
            else
            {
                Message.Success = false;
                Message.UserMessage = response.ReasonPhrase;
            }
        }
        catch (Exception ex)
        {
            Message.Success = false;
            Message.UserMessage = ex.Message;
        }
    }
}
