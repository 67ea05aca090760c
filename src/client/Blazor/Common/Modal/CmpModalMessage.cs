/*
 * Renders a single paragraph with the alert alert-danger classes around the Message parameter, and
 * ModalHelper shows it as a modal's body; the sequence numbers 0 to 2 stay fixed for each source
 * position, as render-tree diffing expects.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace MitaLix.Common.Client.Blazor.Components.Modal
{
    public class CmpModalMessage : ComponentBase
    {
        [Parameter]
        public string Message { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "p");
            builder.AddAttribute(1, "class", "alert alert-danger");
            builder.AddContent(2, Message);
            builder.CloseElement();
        }
    }
}
