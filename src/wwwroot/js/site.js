// Clears the browser's cache storage, so a page error does not keep serving stale files.
window.ClearCache = async function () {
    if (!window.caches) {
        return;
    }
    const keys = await caches.keys();
    await Promise.all(keys.map(key => caches.delete(key)));
};

// Downloads a file handed over as base64.
window.saveAsFile = function (fileName, base64) {
    const link = document.createElement("a");
    link.download = fileName;
    link.href = "data:application/octet-stream;base64," + base64;
    document.body.appendChild(link);
    link.click();
    document.body.removeChild(link);
};
