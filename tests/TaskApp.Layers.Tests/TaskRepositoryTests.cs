using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Application.Shared.Helpers;
using Application.Shared.TaskRequests;
using Application.Shared.TaskResponses;
using Domain.Enums;
using Infrastructure.Platform.Repositories;
using Newtonsoft.Json.Linq;
using Xunit;

namespace TaskApp.Layers.Tests
{
    /// <summary>TaskRepository against a one-request HTTP listener on 127.0.0.1, reached through TASKS_API_URI.</summary>
    public class TaskRepositoryTests
    {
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
            listener.Prefixes.Add(url + "/");
            listener.Start();
            Environment.SetEnvironmentVariable("TASKS_API_URI", url);
            var serve = Task.Run(async () =>
            {
                var context = await listener.GetContextAsync();
                var request = context.Request;
                var body = await new StreamReader(request.InputStream).ReadToEndAsync();
                context.Response.StatusCode = status;
                var bytes = Encoding.UTF8.GetBytes(responseBody);
                await context.Response.OutputStream.WriteAsync(bytes);
                context.Response.Close();
                return (request.HttpMethod, request.Url.AbsolutePath, request.Headers["Authorization"], body);
            });
            var result = await call(new TaskRepository(new HttpClient()));
            var (method, path, auth, sent) = await serve;
            return (result, method, path, auth, sent);
        }

        [Fact]
        public async Task TASK_13_CreateTask_PostsCamelCaseBodyWithBearerToken()
        {
            var request = new CreateTaskRequest(null, "Informe", true, null, false, "{p-1}", null, null, null, "{u-2}", null, "Revisar");

            var call = await CallAsync(200,
                "{\"data\":[{\"id\":\"{t-9}\",\"created\":\"2024-03-10T10:00:00\",\"isTheLast\":true}],\"errors\":null,\"responseCode\":5}",
                repository => repository.CreateAsync(request, "tok-123"));

            Assert.Equal("POST", call.Method);
            Assert.Equal("/api/Task/Create", call.Path);
            Assert.Equal("Bearer tok-123", call.Auth);
            var body = JObject.Parse(call.Body);
            Assert.Equal("{p-1}", (string)body["projectId"]);
            Assert.Equal("{u-2}", (string)body["responsableId"]);
            Assert.True((bool)body["isAssignedTask"]);
            Assert.Equal("Revisar", (string)body["title"]);
            Assert.Null(body["ProjectId"]);
            Assert.Equal(APIResponseCodeType.Success, call.Result.Item1);
            var created = DeserializationHelpers.DeserializeData<List<CreateTaskResponse>>(call.Result.Item2);
            Assert.Equal("{t-9}", Assert.Single(created).Id);
        }

        [Fact]
        public async Task GetAllPersonalTasks_SendsEmptyBody()
        {
            var call = await CallAsync(200, "{\"data\":[],\"responseCode\":5}", repository => repository.GetAllPersonalTasksAsync("tok"));

            Assert.Equal("/api/Task/GetAllPersonalTasks", call.Path);
            Assert.Equal("", call.Body);
        }

        [Theory]
        [InlineData(200, "{\"data\":null,\"responseCode\":6}", APIResponseCodeType.Unauthorized)]
        [InlineData(400, "{\"errors\":[\"title\"],\"responseCode\":0}", APIResponseCodeType.BadRequest)]
        [InlineData(404, "not json", APIResponseCodeType.NotFound)]
        public async Task UpdateFinishDate_MapsStatusAndWrapperCode(int status, string body, APIResponseCodeType expected)
        {
            var call = await CallAsync(status, body,
                repository => repository.UpdateFinishDateAsync(new UpdateFinishDateInTaskRequest { Id = "{t-1}" }, "tok"));

            Assert.Equal("/api/Task/UpdateFinishDate", call.Path);
            Assert.Equal((expected, (object)null), call.Result);
        }

        [Fact]
        public async Task TransportError_GivesInternalError()
        {
            Environment.SetEnvironmentVariable("TASKS_API_URI", $"http://127.0.0.1:{FreePort()}");

            var result = await new TaskRepository(new HttpClient()).DeleteByIdAsync(new DeleteTaskByIdRequest { Id = "{t-1}" }, "tok");

            Assert.Equal((APIResponseCodeType.InternalError, (object)null), result);
        }
    }
}
