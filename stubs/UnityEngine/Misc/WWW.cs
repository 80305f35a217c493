// Stand-in for the Unity engine: WWW, a real HTTP GET (or POST with a body) that a coroutine can wait for.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        /// <summary>
        /// Requests give up after 30 seconds, a limit Unity's WWW does not set.
        /// </summary>
        private static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        private volatile bool m_bDone;
        private byte[] m_arrBytes = new byte[0];
        private string m_strError;

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, byte[] postData)
        {
            this.url = url;
            Task.Run(() => Fetch(url, postData));
        }

        private async Task Fetch(string strUrl, byte[] arrPost)
        {
            try
            {
                HttpResponseMessage response = arrPost == null
                    ? await s_client.GetAsync(strUrl)
                    : await s_client.PostAsync(strUrl, new ByteArrayContent(arrPost));
                m_arrBytes = await response.Content.ReadAsByteArrayAsync();
                if (!response.IsSuccessStatusCode)
                {
                    m_strError = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                m_strError = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
            m_bDone = true;
        }

        public string url { get; private set; }

        public bool isDone { get { return m_bDone; } }

        /// <summary>Null on success; the failure otherwise (also an HTTP status other than 2xx).</summary>
        public string error { get { return m_bDone ? m_strError : null; } }

        public string text { get { return m_bDone ? Encoding.UTF8.GetString(m_arrBytes) : string.Empty; } }

        public byte[] bytes { get { return m_bDone ? m_arrBytes : new byte[0]; } }

        public override bool keepWaiting { get { return !m_bDone; } }

        /// <summary>
        /// Unlike Unity, where Dispose aborts the download, this does nothing and the request runs
        /// on.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
