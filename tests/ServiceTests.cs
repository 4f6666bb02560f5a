/*
 * Tests ServiceManagerBase through TestServiceManager, which makes DeserializeResponse and
 * SafeExecuteAsync callable through public methods. It checks JSON parsing into a
 * ResponseContainer and how a faulted task is recorded on that container.
 */
using System;
using System.Threading.Tasks;
using Ellaza.Framework.Common.Services;
using Xunit;

namespace Ellaza.Framework.Common.Tests
{
    public class TestServiceManager : ServiceManagerBase
    {
        public ResponseContainer<Item> Parse(string content)
        {
            var container = new ResponseContainer<Item>();
            DeserializeResponse(container, content);
            return container;
        }

        public Task<int> Run(ResponseContainer<Item> container, Task<int> task)
        {
            return SafeExecuteAsync(container, task);
        }
    }

    public class ServiceManagerTests
    {
        [Fact]
        public void JsonContentIsDeserializedIntoTheContainer()
        {
            var manager = new TestServiceManager();

            // Valid JSON fills ResponseData, while text that is not JSON leaves it null instead of
            // throwing.
            Assert.Equal("a", manager.Parse("{\"Name\":\"a\"}").ResponseData.Name);
            Assert.Null(manager.Parse("not json").ResponseData);
        }

        [Fact]
        public async Task AFailingTaskIsRecordedOnTheContainer()
        {
            var container = new ResponseContainer<Item>();
            var error = new InvalidOperationException();

            // The task is already faulted, yet the call completes with the default int 0. It
            // records the same exception object and sets Success to false.
            int result = await new TestServiceManager().Run(container, Task.FromException<int>(error));

            Assert.Equal(0, result);
            Assert.Same(error, container.Exception);
            Assert.False(container.Success);
        }
    }
}
