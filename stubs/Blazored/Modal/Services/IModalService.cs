// Stand-in for Blazored.Modal's IModalService (the package is not served here): the one Show that ModalHelper calls.
using Microsoft.AspNetCore.Components;

namespace Blazored.Modal.Services
{
    public interface IModalService
    {
        /// <summary>
        /// Returns nothing in this stub, unlike Blazored.Modal, whose Show returns a modal
        /// reference.
        /// </summary>
        void Show<TComponent>(string title, IDictionary<string, object> parameters) where TComponent : IComponent;
    }
}
