// Google Tag Manager module for GTMJSModule: pushes to the page's dataLayer, which the container
// reads once it has loaded; if it can't load, the entries just stay on the page.
export function init(trackingId) {
    window.dataLayer = window.dataLayer || [];
    window.dataLayer.push({ 'gtm.start': new Date().getTime(), event: 'gtm.js' });
    const script = document.createElement('script');
    script.async = true;
    script.src = 'https://www.googletagmanager.com/gtm.js?id=' + encodeURIComponent(trackingId);
    script.onerror = () => console.warn('gtm.js could not be loaded');
    document.head.appendChild(script);
}

export function pageView(uri) {
    window.dataLayer.push({ event: 'page_view', page_location: uri, page_title: document.title });
}

export function event(eventType, eventData) {
    window.dataLayer.push({ event: eventType, ...eventData });
}
