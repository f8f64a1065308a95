// Stand-in for the maker's framework JS: DOM helpers the framework's C# services call.
window.tallabex = {
    addClass: (selector, name) => document.querySelectorAll(selector).forEach(e => e.classList.add(name)),
    removeClass: (selector, name) => document.querySelectorAll(selector).forEach(e => e.classList.remove(name)),
    elementInfo: (selector) => {
        const e = document.querySelector(selector);
        const r = e ? e.getBoundingClientRect() : { top: 0, bottom: 0, left: 0, right: 0, width: 0, height: 0 };
        return { boundingClientRect: { top: r.top, bottom: r.bottom, left: r.left, right: r.right, width: r.width, height: r.height } };
    },
    windowSize: () => ({ width: window.innerWidth, height: window.innerHeight }),
    scrollToTop: () => window.scrollTo({ top: 0, behavior: 'smooth' }),
    scrollToBottom: (selector) => {
        const e = document.querySelector(selector);
        if (e) e.scrollTop = e.scrollHeight;
    },
    // Reports to the .NET object at most once per reportRate milliseconds.
    listen: (target, eventName, reportRate, dotnet, method, report) => {
        let last = 0, timer = null;
        const send = () => { last = Date.now(); timer = null; dotnet.invokeMethodAsync(method, report()); };
        const handler = () => {
            if (timer) return;
            const wait = Math.max(0, reportRate - (Date.now() - last));
            timer = setTimeout(send, wait);
        };
        const element = target === 'window' ? window : document.querySelector(target);
        element.addEventListener(eventName, handler, { passive: true });
        return { dispose: () => element.removeEventListener(eventName, handler) };
    },
    onScroll: (target, reportRate, dotnet) => window.tallabex.listen(target, 'scroll', reportRate, dotnet, 'OnScroll', () => {
        const first = document.body.firstElementChild;
        const r = first ? first.getBoundingClientRect() : { top: 0, bottom: 0, left: 0, right: 0, width: 0, height: 0 };
        return { scrollTop: window.scrollY, firstChildBoundingClientRect: { top: r.top, bottom: r.bottom, left: r.left, right: r.right, width: r.width, height: r.height } };
    }),
    onResize: (reportRate, dotnet) => window.tallabex.listen('window', 'resize', reportRate, dotnet, 'OnResize', window.tallabex.windowSize),
    lockScroll: (lock) => { document.body.style.overflow = lock ? 'hidden' : ''; },
};
