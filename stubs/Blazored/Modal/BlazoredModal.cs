// Stand-in for Blazored.Modal's container component, placed once by the app: the title, the shown component, a Close button.
using Blazored.Modal.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;

namespace Blazored.Modal
{
    public class BlazoredModal : ComponentBase, IDisposable
    {
        [Inject]
        private IModalService Modal { get; set; }

        private string title;

        private RenderFragment content;

        protected override void OnInitialized()
        {
            ((ModalService)Modal).OnShow += Show;
        }

        /// <summary>
        /// A second Show replaces the dialog that is open, so only one shows at a time in this
        /// stub, whereas Blazored.Modal can keep several open at once.
        /// </summary>
        private void Show(string title, RenderFragment content)
        {
            this.title = title;
            this.content = content;
            InvokeAsync(StateHasChanged);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (content == null)
                return;
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "blazored-modal");
            builder.AddAttribute(2, "role", "dialog");
            builder.OpenElement(3, "h3");
            builder.AddContent(4, title);
            builder.CloseElement();
            builder.AddContent(5, content);
            builder.OpenElement(6, "button");
            builder.AddAttribute(7, "class", "btn btn-secondary");
            builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => content = null));
            builder.AddContent(9, "Close");
            builder.CloseElement();
            builder.CloseElement();
        }

        public void Dispose()
        {
            ((ModalService)Modal).OnShow -= Show;
        }
    }

    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection AddBlazoredModal(this IServiceCollection services)
        {
            return services.AddScoped<IModalService, ModalService>();
        }
    }
}
