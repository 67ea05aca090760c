window.jsFunctionsCore = {
    addClass: function (elementId, className) {
        document.getElementById(elementId)?.classList.add(className);
    },
    removeClass: function (elementId, className) {
        document.getElementById(elementId)?.classList.remove(className);
    },
    focusInput: function (elementId) {
        document.getElementById(elementId)?.focus();
    },
    focusFirstEditFormErrorInput: function () {
        document.querySelector("form .invalid")?.focus();
    }
};

window.showLoading = function (show) {
    document.getElementById("loading").style.display = show ? "block" : "none";
};
