// Stand-in for Blazored.Typeahead's BlazoredTypeahead (the package is not served here): the parameters that
// CmpCreateAccount sets, a debounced search through SearchMethod, and a pick that sets the value.
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Blazored.Typeahead
{
    public class BlazoredTypeahead<TItem, TValue> : ComponentBase
    {
        #region - parameters -

        [CascadingParameter]
        private EditContext CascadedEditContext { get; set; }

        [Parameter]
        public Func<string, Task<IEnumerable<TItem>>> SearchMethod { get; set; }

        [Parameter]
        public int Debounce { get; set; } = 300;

        [Parameter]
        public TValue Value { get; set; }

        [Parameter]
        public EventCallback<TValue> ValueChanged { get; set; }

        [Parameter]
        public Expression<Func<TValue>> ValueExpression { get; set; }

        [Parameter]
        public RenderFragment<TValue> SelectedTemplate { get; set; }

        [Parameter]
        public RenderFragment<TItem> ResultTemplate { get; set; }

        [Parameter]
        public RenderFragment NotFoundTemplate { get; set; }

        [Parameter(CaptureUnmatchedValues = true)]
        public IReadOnlyDictionary<string, object> AdditionalAttributes { get; set; }

        #endregion

        #region - local variables -

        private string searchText = "";

        private int searchVersion;

        private List<TItem> results;

        private bool editing;

        #endregion

        #region - layout -

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "blazored-typeahead");
            if (Value != null && !editing)
            {
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "blazored-typeahead__input-mask-wrapper");
                builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => editing = true));
                builder.AddContent(5, SelectedTemplate, Value);
                builder.CloseElement();
            }
            else
            {
                // This stub has no keyboard handling: the arrow keys and Enter do not move through
                // or pick results, as they do in Blazored.Typeahead.
                builder.OpenElement(6, "input");
                builder.AddMultipleAttributes(7, AdditionalAttributes);
                builder.AddAttribute(8, "autocomplete", "off");
                builder.AddAttribute(9, "value", searchText);
                builder.AddAttribute(10, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, SearchAsync));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
            }
            if (results != null)
            {
                builder.OpenElement(11, "div");
                builder.AddAttribute(12, "class", "blazored-typeahead__results");
                foreach (var item in results)
                {
                    builder.OpenElement(13, "div");
                    builder.AddAttribute(14, "class", "blazored-typeahead__result");
                    builder.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectResultAsync(item)));
                    builder.AddContent(16, ResultTemplate, item);
                    builder.CloseElement();
                }
                if (results.Count == 0)
                    builder.AddContent(17, NotFoundTemplate);
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        #endregion

        #region - local methods -

        private async Task SearchAsync(ChangeEventArgs e)
        {
            searchText = e.Value?.ToString() ?? "";
            var version = ++searchVersion;
            await Task.Delay(Debounce);
            if (version != searchVersion)
                return;
            // Every result is listed here, whereas Blazored.Typeahead shows at most
            // MaximumSuggestions of them, ten by default.
            var found = searchText.Length > 0 ? (await SearchMethod(searchText)).ToList() : null;
            if (version == searchVersion)
                results = found;
        }

        private async Task SelectResultAsync(TItem item)
        {
            searchText = "";
            results = null;
            editing = false;
            // The item is cast straight to TValue; Blazored.Typeahead instead uses its
            // ConvertMethod parameter when TItem and TValue differ.
            await ValueChanged.InvokeAsync((TValue)(object)item);
            CascadedEditContext?.NotifyFieldChanged(FieldIdentifier.Create(ValueExpression));
        }

        #endregion
    }
}
