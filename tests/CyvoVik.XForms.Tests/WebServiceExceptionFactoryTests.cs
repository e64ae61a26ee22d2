/*
 * Checks how WebServiceExceptionFactory turns an HTTP response into an exception. Mapped error
 * statuses give their own exception type, carrying the message, code and toast read from the
 * body's "Control" object; in these cases 404 gives HttpUnknownException. Statuses 200 and 201
 * give none, and an error body that isn't JSON still gives the status's exception, only without
 * control data. Every test builds its response with Response and calls GetException, and some also
 * call CheckExceptionAndThrow.
 */
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using CyvoVik.XForms.Data.Exceptions;
using CyvoVik.XForms.Data.Factory;
using Xunit;

namespace CyvoVik.XForms.Tests
{
    public class WebServiceExceptionFactoryTests
    {
        /// <summary>
        /// The int is cast to HttpStatusCode, so any number can be tried, named member or not.
        /// </summary>
        private static HttpResponseMessage Response(int status, string body) =>
            new HttpResponseMessage((HttpStatusCode)status)
            {
                Content = new StringContent(body, Encoding.UTF8, "application/json")
            };

        [Theory]
        [InlineData(204, typeof(HttpNoContentException))]
        [InlineData(208, typeof(HttpAlreadyReportedException))]
        [InlineData(301, typeof(HttpMovedPermanentlyException))]
        [InlineData(400, typeof(HttpBadRequestException))]
        [InlineData(401, typeof(HttpUnauthorizedException))]
        [InlineData(406, typeof(HttpNotAcceptableException))]
        [InlineData(408, typeof(HttpRequestTimeoutException))]
        [InlineData(500, typeof(HttpInternalServerErrorException))]
        [InlineData(504, typeof(HttpGatewayTimeoutException))]
        [InlineData(404, typeof(HttpUnknownException))]
        public async Task StatusCodesBecomeTheirExceptionsCarryingTheServerControl(int status, System.Type expected)
        {
            // Des_Retorno should become Message, Cod_Retorno Code and Toast ToastMessage;
            // Resultado is not checked.
            var body = "{\"Control\":{\"Cod_Retorno\":7,\"Des_Retorno\":\"mensaje\",\"Resultado\":0,\"Toast\":\"aviso\"}}";
            var exception = await new WebServiceExceptionFactory().GetException(Response(status, body));

            Assert.IsType(expected, exception);
            Assert.Equal("mensaje", exception.Message);
            Assert.Equal(7, exception.Code);
            Assert.Equal("aviso", exception.ToastMessage);
        }

        [Theory]
        [InlineData(200)]
        [InlineData(201)]
        public async Task SuccessCodesOtherThan204And208GiveNoException(int status)
        {
            var factory = new WebServiceExceptionFactory();
            Assert.Null(await factory.GetException(Response(status, "{}")));
            // Passes only if no exception is thrown for a success status.
            await factory.CheckExceptionAndThrow(Response(status, "{}"));
        }

        [Fact]
        public async Task AnErrorBodyThatIsNotJsonGivesAnExceptionWithoutControl()
        {
            var exception = await new WebServiceExceptionFactory().GetException(Response(500, "<html>"));

            Assert.IsType<HttpInternalServerErrorException>(exception);
            // With no Control read, Code stays null rather than zero.
            Assert.Null(exception.Code);
            Assert.False(exception.HasToast);
            await Assert.ThrowsAsync<HttpInternalServerErrorException>(
                () => new WebServiceExceptionFactory().CheckExceptionAndThrow(Response(500, "<html>")));
        }
    }
}
