// Google tag (gtag.js) module for GTAGJSModule: every call is queued on the page's dataLayer, which
// Google's script reads once it has loaded; if it can't load, the queue just stays on the page.
function gtag() {
    window.dataLayer.push(arguments);
}

export function init(trackingId) {
    window.dataLayer = window.dataLayer || [];
    window.gtag = window.gtag || gtag;
    const script = document.createElement('script');
    script.async = true;
    script.src = 'https://www.googletagmanager.com/gtag/js?id=' + encodeURIComponent(trackingId);
    script.onerror = () => console.warn('gtag.js could not be loaded');
    document.head.appendChild(script);
    gtag('js', new Date());
    // Page views are sent by config on each navigation.
    gtag('config', trackingId, { send_page_view: false });
}

export function config(trackingId, configInfo) {
    gtag('config', trackingId, configInfo ?? {});
}

export function set(parameters) {
    gtag('set', parameters);
}

export function event(eventType, eventParams) {
    gtag('event', eventType, eventParams);
}

export function customEvent(customEventName, eventData) {
    gtag('event', customEventName, eventData);
}
