/*
 * Opens a modal with the caller's title and CmpModalMessage as its body, passing the text under
 * the key "Message", which must match that component's parameter name exactly.
 */
using Blazored.Modal.Services;

namespace MitaLix.Common.Client.Blazor.Components.Modal
{
    public static class ModalHelper
    {
        public static void ShowError(IModalService modal, string title, string message)
        {
            modal.Show<CmpModalMessage>(title, new Dictionary<string, object>()
            {
                { nameof(CmpModalMessage.Message), message }
            });
        }
    }
}
