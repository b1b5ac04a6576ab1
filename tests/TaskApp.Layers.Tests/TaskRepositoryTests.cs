/*
 * Runs TaskRepository against a real HttpListener on loopback that answers a single request, then
 * checks both what the repository sent and how it mapped the reply. The repository finds its
 * server through the TASKS_API_URI environment variable, so each case sets it just before creating
 * the repository. The transport failure case points the variable at a port with no listener.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Application.Shared.TaskRequests;
using Domain.Enums;
using Infrastructure.Platform.Repositories;
using Xunit;

namespace TaskApp.Layers.Tests
{
    /// <summary>TaskRepository against a one-request HTTP listener on 127.0.0.1, reached through TASKS_API_URI.</summary>
    public class TaskRepositoryTests
    {
        /// <summary>
        /// Binding to port 0 lets the system pick a free port, and stopping the probe at once frees
        /// it for the listener.
        /// </summary>
        static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>Answers one request with the given status and body; returns what was sent.</summary>
        static async Task<(T Result, string Method, string Path, string Auth, string Body)> CallAsync<T>(
            int status, string responseBody, Func<TaskRepository, Task<T>> call)
        {
            var url = $"http://127.0.0.1:{FreePort()}";
            using var listener = new HttpListener();
            // HttpListener prefixes must end with a slash.
            listener.Prefixes.Add(url + "/");
            listener.Start();
            // The variable is set before the repository is created, so the call goes to this
            // listener.
            Environment.SetEnvironmentVariable("TASKS_API_URI", url);
            // The listener serves on a background task so the repository call below can run
            // alongside it. It captures the method, path, Authorization header and body before
            // answering.
            var serve = Task.Run(async () =>
            {
                var context = await listener.GetContextAsync();
                var request = context.Request;
                // The body is read in full before answering; an empty POST gives "".
                var body = await new StreamReader(request.InputStream).ReadToEndAsync();
                context.Response.StatusCode = status;
                var bytes = Encoding.UTF8.GetBytes(responseBody);
                await context.Response.OutputStream.WriteAsync(bytes);
                // Closing the response completes it, so the client's await can return.
                context.Response.Close();
                return (request.HttpMethod, request.Url.AbsolutePath, request.Headers["Authorization"], body);
            });
            var result = await call(new TaskRepository(new HttpClient()));
            // Awaiting serve after the call also rethrows any exception the listener task hit.
            var (method, path, auth, sent) = await serve;
            return (result, method, path, auth, sent);
        }

        [Fact]
        public async Task GetAllPersonalTasks_PostsEmptyBodyWithBearerToken()
        {
            var call = await CallAsync(200, "{\"data\":[],\"responseCode\":5}", repository => repository.GetAllPersonalTasksAsync("tok"));

            // Even with no payload the call is a POST, with the token sent as a Bearer
            // Authorization header.
            Assert.Equal(("POST", "/api/Task/GetAllPersonalTasks", "Bearer tok", ""), (call.Method, call.Path, call.Auth, call.Body));
        }

        /// <summary>
        /// A 200 reply is mapped from the body's responseCode. The 400, 404 and 500 replies map
        /// from the HTTP status, even when the body is not JSON.
        /// </summary>
        [Theory]
        [InlineData(200, "{\"data\":null,\"responseCode\":6}", APIResponseCodeType.Unauthorized)]
        [InlineData(400, "{\"errors\":[\"title\"],\"responseCode\":0}", APIResponseCodeType.BadRequest)]
        [InlineData(404, "not json", APIResponseCodeType.NotFound)]
        [InlineData(500, "not json", APIResponseCodeType.InternalError)]
        public async Task UpdateFinishDate_MapsStatusAndWrapperCode(int status, string body, APIResponseCodeType expected)
        {
            var call = await CallAsync(status, body,
                repository => repository.UpdateFinishDateAsync(new UpdateFinishDateInTaskRequest { Id = "{t-1}" }, "tok"));

            Assert.Equal("/api/Task/UpdateFinishDate", call.Path);
            // Every failure returns the code with a null payload; the object cast lets the
            // expected tuple compare with the result.
            Assert.Equal((expected, (object)null), call.Result);
        }

        [Fact]
        public async Task TransportError_GivesInternalError()
        {
            // Nothing listens on the freshly freed port, so the connection fails and
            // DeleteByIdAsync must return InternalError instead of throwing.
            Environment.SetEnvironmentVariable("TASKS_API_URI", $"http://127.0.0.1:{FreePort()}");

            var result = await new TaskRepository(new HttpClient()).DeleteByIdAsync(new DeleteTaskByIdRequest { Id = "{t-1}" }, "tok");

            Assert.Equal((APIResponseCodeType.InternalError, (object)null), result);
        }
    }
}
