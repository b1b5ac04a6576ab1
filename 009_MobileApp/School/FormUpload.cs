using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace MobileApp
{
    /// <summary>
    /// Sends a form with files as multipart/form-data (the homework file upload).
    /// </summary>
    public static class FormUpload
    {
        /// <summary>
        /// A file field of the form.
        /// </summary>
        public class FileParameter
        {
            public byte[] File { get; set; }
            public string FileName { get; set; }
            public string ContentType { get; set; }

            public FileParameter(byte[] file, string filename, string contenttype)
            {
                File = file;
                FileName = filename;
                ContentType = contenttype;
            }
        }

        /// <summary>
        /// The upload service's reply: error is set when the file was refused.
        /// </summary>
        public class MyObject
        {
            public bool error { get; set; }
            public string message { get; set; }
        }

        /// <summary>
        /// Posts the fields (a FileParameter as a file, anything else as its text) and returns the
        /// response; an error status throws a WebException.
        /// </summary>
        public static HttpWebResponse MultipartFormDataPost(string postUrl, string userAgent, Dictionary<string, object> postParameters)
        {
            string boundary = "----------" + Guid.NewGuid().ToString("N");
            byte[] body = GetMultipartFormData(postParameters, boundary);

            var request = (HttpWebRequest)WebRequest.Create(postUrl);
            request.Method = "POST";
            request.ContentType = "multipart/form-data; boundary=" + boundary;
            request.UserAgent = userAgent;
            request.ContentLength = body.Length;
            using (Stream stream = request.GetRequestStream())
                stream.Write(body, 0, body.Length);
            return (HttpWebResponse)request.GetResponse();
        }

        static byte[] GetMultipartFormData(Dictionary<string, object> postParameters, string boundary)
        {
            var encoding = Encoding.UTF8;
            using (var stream = new MemoryStream())
            {
                void Write(string text)
                {
                    var bytes = encoding.GetBytes(text);
                    stream.Write(bytes, 0, bytes.Length);
                }

                foreach (var param in postParameters)
                {
                    Write("--" + boundary + "\r\n");
                    if (param.Value is FileParameter file)
                    {
                        Write($"Content-Disposition: form-data; name=\"{param.Key}\"; filename=\"{file.FileName}\"\r\nContent-Type: {file.ContentType ?? "application/octet-stream"}\r\n\r\n");
                        stream.Write(file.File, 0, file.File.Length);
                        Write("\r\n");
                    }
                    else
                    {
                        Write($"Content-Disposition: form-data; name=\"{param.Key}\"\r\n\r\n{param.Value}\r\n");
                    }
                }
                Write("--" + boundary + "--\r\n");
                return stream.ToArray();
            }
        }
    }
}
