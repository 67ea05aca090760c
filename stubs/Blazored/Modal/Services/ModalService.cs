// Stand-in for Blazored.Modal's ModalService: hands what is shown to the BlazoredModal container.
using Microsoft.AspNetCore.Components;

namespace Blazored.Modal.Services
{
    public class ModalService : IModalService
    {
        internal event Action<string, RenderFragment> OnShow;

        public void Show<TComponent>(string title, IDictionary<string, object> parameters) where TComponent : IComponent
        {
            OnShow?.Invoke(title, builder =>
            {
                builder.OpenComponent<TComponent>(0);
                foreach (var parameter in parameters)
                    builder.AddAttribute(1, parameter.Key, parameter.Value);
                builder.CloseComponent();
            });
        }
    }
}
