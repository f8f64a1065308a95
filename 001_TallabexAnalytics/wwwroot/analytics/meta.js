// Meta pixel module for FacebookMetaJSModule: fbq calls wait in fbq.queue until Meta's script has
// loaded and takes them over; if it can't load, the queue just stays on the page.
function ensurePixel() {
    if (window.fbq) {
        return;
    }
    const fbq = function () {
        fbq.callMethod ? fbq.callMethod.apply(fbq, arguments) : fbq.queue.push(arguments);
    };
    fbq.push = fbq;
    fbq.loaded = true;
    fbq.version = '2.0';
    fbq.queue = [];
    window.fbq = fbq;
    window._fbq = window._fbq || fbq;
    const script = document.createElement('script');
    script.async = true;
    script.src = 'https://connect.facebook.net/en_US/fbevents.js';
    script.onerror = () => console.warn('fbevents.js could not be loaded');
    document.head.appendChild(script);
}

export function init(trackingId) {
    ensurePixel();
    window.fbq('init', trackingId);
}

export function pageView() {
    window.fbq('track', 'PageView');
}

export function event(eventType, eventData) {
    window.fbq('track', eventType, eventData);
}
