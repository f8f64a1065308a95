// Utility classes of the portal's markup; theme names map to the CSS variables the theme writes.
const v = n => `color-mix(in srgb, var(--palette-${n}) calc(<alpha-value> * 100%), transparent)`;
const colors = {};
const add = (name, variable = name) => (colors[name] = v(variable));
for (const n of ['primary', 'secondary', 'tertiary', 'quaternary', 'info', 'success', 'warning', 'error', 'dark',
  'surface', 'surface-primary', 'surface-secondary', 'surface-tertiary', 'surface-quaternary']) {
  add(n); add(n + '-lighten'); add(n + '-darken'); add(n + '-text', n == 'surface' ? 'surface-text' : n + '-contrast-text');
}
for (const n of ['brand', 'brand-text', 'logo', 'logo-text', 'background', 'text-primary', 'text-secondary', 'lines-default',
  'divider', 'divider-light', 'link-active', 'footer', 'footer-text', 'appbar-text']) add(n);
add('appbar', 'appbar-background'); add('lines', 'lines-default'); add('lines-inputs', 'lines-default'); add('table-lines', 'lines-default');
add('grey', 'gray-default');
for (const n of ['light', 'lighter', 'lighten', 'dark', 'darken', 'darker']) add('grey-' + n, 'gray-' + n);
colors['current-mix'] = 'color-mix(in srgb, currentColor 25%, transparent)';

const type = ['default', 'h1', 'h2', 'h3', 'h4', 'h5', 'h6', 'subtitle1', 'subtitle2', 'body1', 'body2', 'button', 'caption', 'overline', 'action-link'];
const props = ['font-family', 'font-weight', 'font-size', 'line-height', 'letter-spacing', 'text-transform'];
const each = f => Object.fromEntries(type.map(n => [n, f(n)]));

module.exports = {
  content: { relative: true, files: ['../00[123]_*/**/*.{razor,cs,html}', '../stubs/Tallabex.Framework/**/*.cs', '!../**/{bin,obj,node_modules}/**'] },
  theme: {
    container: { center: true, padding: '1rem' },
    extend: {
      colors,
      fontFamily: { ...each(n => `var(--typography-${n}-font-family)`), heading: 'var(--heading-family, var(--typography-h1-font-family))' },
      fontSize: { ...each(n => `var(--typography-${n}-font-size)`), xxs: '.625rem', md: '1rem' },
      borderRadius: { default: 'var(--default-border-radius)' },
      backdropBlur: { xs: '2px' },
      boxShadow: { 'brand-md': '0 4px 6px -1px color-mix(in srgb, var(--palette-brand) 30%, transparent)', 'brand-lg': '0 10px 15px -3px color-mix(in srgb, var(--palette-brand) 30%, transparent)' },
    },
  },
  plugins: [
    require('@tailwindcss/forms'),
    ({ addComponents }) => addComponents(Object.fromEntries([...type, 'action'].map(n =>
      [`.typography-${n}`, Object.fromEntries(props.map(p => [p, `var(--typography-${n == 'action' ? 'action-link' : n}-${p})`]))]))),
  ],
};
