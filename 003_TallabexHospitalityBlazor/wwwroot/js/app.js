// Global functions the portal's pages call through JS interop.

// Downloads the file at url with the signed-in guest's token; false when the server has no file.
window.download = async (url) => {
    const token = localStorage.getItem('access_token');
    const response = await fetch(url, { headers: token ? { Authorization: 'Bearer ' + token } : {} });
    if (!response.ok) {
        return false;
    }
    const disposition = response.headers.get('Content-Disposition') || '';
    const match = /filename\*?=(?:UTF-8'')?"?([^";]+)"?/i.exec(disposition);
    const link = document.createElement('a');
    link.href = URL.createObjectURL(await response.blob());
    link.download = match ? decodeURIComponent(match[1]) : url.split('?')[0].split('/').pop();
    document.body.appendChild(link);
    link.click();
    link.remove();
    URL.revokeObjectURL(link.href);
    return true;
};

// Scrolls to the first field the form marked invalid and focuses it.
window.gotoErrorInput = () => {
    const field = document.querySelector('.invalid, [aria-invalid="true"], .validation-message');
    if (field) {
        field.scrollIntoView({ behavior: 'smooth', block: 'center' });
        field.focus?.();
    }
};
